using System.Collections.Generic;
using DaltaRix.Startup;

namespace DaltaRix.Wizard
{
    //this class delefates and enumerators are used by Startup wizard framework to pass the next page 
    public delegate WizardStep GetNextStepDelegate(WizardStep currentStep, Stack<WizardStep> previousSteps);
    /// <summary>
    /// Message kind shown by the startup wizard.
    /// </summary>
    public enum WizardMessageType
    {
        Generel,
        Network
    };
    /// <summary>
    /// How a wizard step was left.
    /// </summary>
    public enum StopMethod
    {
        Back,
        Next,
        Close
    }
}
