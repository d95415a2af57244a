/*
 * Event data for a deploy, carrying a directory path and a success flag. Each constructor sets
 * only the values it takes, so the others stay null or false, and both stay writable through
 * properties.
 */
using System;

namespace DrabeTix.Runtime.Design
{
	public class DeployEventArgs : EventArgs
	{

		public DeployEventArgs()
		{
		}

		public DeployEventArgs(string directory)
		{
			this.directory = directory;
		}

		public DeployEventArgs(bool successfull)
		{
			this.successfull = successfull;
		}


		public DeployEventArgs(string directory, bool successfull)
		{
			this.directory = directory;
			this.successfull = successfull;
		}

		private string directory;
		public string Directory
		{
			get {	return this.directory;}
			set {	this.directory=value;}
		}

		private bool successfull;
		public bool Successfull
		{
			get { return this.successfull;}
			set { this.successfull=value;}
		}
	}
}
