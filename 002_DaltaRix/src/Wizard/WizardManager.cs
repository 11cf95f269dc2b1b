/*
 * Hosts a wizard in a WPF window. Start makes a WizardViewModel the window's DataContext, starts
 * the first step once the window has loaded, and shows the window either modally or as a topmost
 * modeless window. While the window is open, the main window shows a wait cursor whenever
 * BackgroundThread.IsRunning is true. The window closes when the model raises Closed, and the
 * window's Closed event is forwarded.
 */
using DaltaRix.Resources;
using DaltaRix.Tools;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace DaltaRix.Wizard
{
	public class WizardManager
	{
		private WizardViewModel model;
		private Window window;
		private readonly GetNextStepDelegate getNextStep;

		public enum ResultEnum
		{
			StartAuto, StartManual, SaveSession
		}
		
		public WizardManager(GetNextStepDelegate getNextStep, Window window)
		{
			this.getNextStep = getNextStep;
			this.window = window;
		}

		/// <summary>
		/// Copying a Stack enumerates it top-first and pushes each item, so the result is reversed,
		/// with the first step on top.
		/// </summary>
		public Stack<WizardStep> WizardSteps => new Stack<WizardStep>(model.BackSteps);

		public bool Canceled => model.Canceled;

		public void Start(WizardStep step, bool wait, Stack<WizardStep> previousSteps)
		{
			// Removing the handler before adding it keeps a single subscription when Start runs
			// again.
			BackgroundThread.Instance.PropertyChanged -= BackgroundThread_PropertyChanged;
			BackgroundThread.Instance.PropertyChanged += BackgroundThread_PropertyChanged;

			model = new WizardViewModel(window, getNextStep);
			model.Closed += () => CloseWindow();
			
			window.DataContext = model;
			
			window.Closed += ClosedHandler;
			window.Loaded += delegate
			{
				if (!model.Start(step))
				{
					CloseWindow();
				}
			};

			if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
			{
				window.Owner = Application.Current.MainWindow;
			}

			if (wait)
			{
				// ShowDialog blocks until the window closes, so Canceled and WizardSteps can be
				// read once it returns.
				window.ShowDialog();
			}
			else
			{
				window.Topmost = true;
				window.Show();
			}
		}

		private void CloseWindow()
		{
			try
			{
				// Close is posted to the application dispatcher, so it runs after the current
				// handler has returned.
				Application.Current.Dispatcher.BeginInvoke(new Action(() =>
				{
					try { window.Close(); } catch (Exception ex) { Log.Info(ex, "Error closing window"); }
				}));
			}
			catch (Exception ex)
			{
				Log.Info(ex, "Error closing down");
			}
		}

		public void Next()
		{
			if (model != null)
			{
				model.CurrentStep.Next();
			}
		}

		public event Action Closed;
		private void ClosedHandler(object sender, EventArgs e)
		{
			BackgroundThread.Instance.PropertyChanged -= BackgroundThread_PropertyChanged;
			Closed?.Invoke();
		}

		/// <summary>
		/// IsRunning changes are raised on the worker thread, so the cursor update is posted to a
		/// dispatcher: the WPF one when an Application exists, otherwise the first open Windows
		/// Forms form.
		/// </summary>
		private void BackgroundThread_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (Application.Current != null)
			{
				Tools.Tools.WindowDispatcher.BeginInvoke(new Action(() =>
				{
					if (Application.Current.MainWindow != null)
					{
						Application.Current.MainWindow.Cursor = BackgroundThread.Instance.IsRunning ? System.Windows.Input.Cursors.Wait : System.Windows.Input.Cursors.Arrow;
					}
				}), null);
			}
			else if (System.Windows.Forms.Application.OpenForms != null && System.Windows.Forms.Application.OpenForms.Count > 0)
			{
				System.Windows.Forms.Application.OpenForms[0].BeginInvoke(new Action(() =>
				{
					if (System.Windows.Forms.Application.OpenForms != null && System.Windows.Forms.Application.OpenForms.Count > 0)
					{
						System.Windows.Forms.Application.OpenForms[0].Cursor = BackgroundThread.Instance.IsRunning ? System.Windows.Forms.Cursors.WaitCursor : System.Windows.Forms.Cursors.Arrow;
					}
				}));
			}
		}

		/// <summary>
		/// Searches from the most recent step down and matches only the exact runtime type, so
		/// subclasses of T are not found; returns null when there is no match.
		/// </summary>
		public static T FindPreviousStep<T>(Stack<WizardStep> previousSteps) where T : WizardStep
		{
			foreach (var step in previousSteps)
			{
				if (step.GetType() == typeof(T))
				{
					return step as T;
				}
			}

			return null;
		}
	}
}
