using System;

using Diag = DrabeTix.Diagnostics.Tracing;
using DrabeTix.Data.Xml;

namespace DrabeTix.Runtime.Design
{
	/// <summary>
	/// Base for work run by a ProgressDialog. The constructor registers itself as the dialog's
	/// action, replacing any earlier one.
	/// </summary>
	public abstract class ProgressAction : IProgressAction
	{
		#region Fields

		private static readonly Diag.ITrace trace = Diag.TraceManager.GetTracer(typeof(ProgressAction));

		private IProgressDialog progressDialog;
		private bool stopped;

		#endregion

		#region Constructors and Destructors

		public ProgressAction(IProgressDialog progressDialog)
		{
			this.progressDialog = progressDialog;
			if (this.progressDialog != null)
				this.progressDialog.ProgressAction=this;
		}

		#endregion

		#region Methods

		public abstract void Start();
		/// <summary>
		/// Only sets a flag and calls OnStopped. It is called on the dialog's UI thread while Start
		/// runs on a worker, so Start must poll Stopped to end early.
		/// </summary>
		public void Stop()
		{
			this.stopped = true;
			this.OnStopped();
		}
		
		protected virtual void OnStopped()
		{
		}

		protected bool Stopped
		{
			get
			{
				return this.stopped;
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the progress dialog this progress action uses.
		/// </summary>
		public IProgressDialog ProgressDialog
		{
			get
			{
				return this.progressDialog;
			}
		}

		#endregion

		/// <summary>
		/// Sets the Progress Dialogs text fields according to the given ImageSource. <br/>
		/// Embedded sources are shown as their Id prefixed with "Resource: ". <br/>
		/// File names longer than 50 characters will be shortened.
		/// </summary>
		/// <remarks>
		/// Line1: Shows the Source Id, or URL with directory and filename (filename shortened if too long)<br/>
		/// Line2: Shows "index of count"<br/>
		/// Line3: Constant "Reading..."
		/// </remarks>
		/// <param name="imageSource">The image source currently processed.</param>
		/// <param name="index">The number of the current image.</param>
		/// <param name="count">The total number of images.</param>
		protected void SetImageSource(ImageSource imageSource, int index, int count)
		{

			string line1 = string.Empty;
			// ProgressDialog must not be null here.
			if(imageSource.IsEmbedded)
			    line1 = "Resource: " + imageSource.Id;
			else
			{
				string url = imageSource.Url;
				string name = System.IO.Path.GetFileName(url);
				// Example: a 60-character file name becomes its first 47 characters plus "...", 50
				// in total.
				if (name.Length > 50)
					name = name.Substring(0,47)+"...";
				line1 = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(url), name);
			}
			
			this.ProgressDialog.Line1 = line1;
			this.ProgressDialog.Line2 = string.Format("{0} of {1}", index, count);
			this.ProgressDialog.Line3 = "Reading...";
		}


	}
}
