/*
 * Provides a Title attached property for step views. Setting it through SetTitle also copies the
 * title into whichever WizardStep later becomes the element's DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace DaltaRix.Wizard
{
	public static class WizardStepProperties
	{
		public static readonly DependencyProperty Title = DependencyProperty.RegisterAttached("Title", typeof(string), typeof(UserControl), new PropertyMetadata("empty"));
		
		public static void SetTitle(DependencyObject d, string value)
		{
			if (d is FrameworkElement fe)
			{
				// Removing the handler before adding it keeps one handler when SetTitle is called
				// repeatedly.
				fe.DataContextChanged -= StepChanged;
				fe.DataContextChanged += StepChanged;
			}
			
			d.SetValue(Title, value);
		}

		private static void StepChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!(e.NewValue is WizardStep step)) { return; }

			if(!(sender is DependencyObject d)) { return; }
			
			step.Title = GetTitle(d);
		}

		public static string GetTitle(DependencyObject d)
		{
			return (string)d.GetValue(Title);
		}
	}
}
