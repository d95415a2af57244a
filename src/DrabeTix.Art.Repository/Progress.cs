using System;

namespace DrabeTix.Art.Repository {
	/// <summary>
	/// EventArgs for ProgressHandler
	/// </summary>
	public class StepEventArgs : EventArgs {
		/// <summary>
		/// Values are stored exactly as passed. The shown code does not check that currentStep is
		/// within 0..totalSteps.
		/// </summary>
		private int totalSteps;
		private int currentStep;
		private string description;

		/// <summary>
		/// Ctor. Neues StepEventArgs erzeugen
		/// </summary>
		/// <param name="totalSteps">Gesamtschritte</param>
		/// <param name="currentStep">Aktueller Schritt</param>
		/// <param name="description">Beschreibung</param>
		public StepEventArgs(int totalSteps, int currentStep, string description) {
			this.totalSteps = totalSteps;
			this.currentStep = currentStep;
			this.description = description;
		}

		/// <summary>
		/// Gesamtschritte
		/// </summary>
		public int TotalSteps {
			get {
				return totalSteps;
			}
		}

		/// <summary>
		/// Aktueller Schritt
		/// </summary>
		public int CurrentStep {
			get {
				return currentStep;
			}
		}

		/// <summary>
		/// Beschreibung
		/// </summary>
		public string Description {
			get {
				return description;
			}
		}
	}


	/// <summary>
	/// EventArgs for StepFailedHandler
	/// </summary>
	public class StepFailedEventArgs : EventArgs {
		/// <summary>
		/// Both values are kept as given, so a handler must allow for a null exception or
		/// description.
		/// </summary>
		private string description;
		private Exception exception;


		/// <summary>
		/// Ctor: create a new StepFailedEventArgs
		/// </summary>
		/// <param name="description">Description</param>
		/// <param name="exception">Exception</param>
		public StepFailedEventArgs(string description, Exception exception) {
			this.description = description;
			this.exception = exception;
		}

		/// <summary>
		/// Description
		/// </summary>
		public string Description {
			get {
				return description;
			}
		}

		/// <summary>
		/// Exception
		/// </summary>
		public Exception Exception {
			get {
				return exception;
			}
		}
	}
}
