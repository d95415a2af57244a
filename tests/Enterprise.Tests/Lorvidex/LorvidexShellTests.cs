using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalmeVia.Common;
using Lorvidex;
using Lorvidex.Aspects;
using Lorvidex.Data;
using Microsoft.Practices.Composite.Logging;
using Microsoft.Practices.Unity;
using Xunit;

namespace Enterprise.Tests
{
	[Collection("ProjectManager")]
	public class LorvidexShellTests
	{
		private class ListLogger : ILoggerFacade
		{
			public readonly List<string> Lines = new List<string>();

			public void Log(string message, Category category, Priority priority)
			{
				this.Lines.Add(category + " " + message);
			}
		}

		/// <summary>The aspects the client's config registers under a name (none is built here: their modules wait for the business data).</summary>
		public class StartAspect : Aspect
		{
			public int Runs;

			public StartAspect(IUnityContainer services, AspectManager manager) : base(services, manager)
			{
			}

			public override bool IsAccessible => true;

			public override string Caption => "Start";

			public override void OnRunning()
			{
				this.Runs++;
			}
		}

		public class CheckAspect : StartAspect
		{
			public CheckAspect(IUnityContainer services, AspectManager manager) : base(services, manager)
			{
			}
		}

		/// <summary>
		/// As the shell application builds it: the aspect manager creates every aspect the
		/// container names, keeps them as the container's instances, runs them at startup, and
		/// one aspect at a time is selected through the shared aspect scope; terminating
		/// deselects.
		/// </summary>
		[Fact]
		public void TheAspectManagerLoadsRunsAndSelectsTheContainersAspects()
		{
			NormDesignerTests.EnsureDisplay();
			IUnityContainer services = new UnityContainer();
			services.RegisterInstance<ILoggerFacade>(new ListLogger());
			services.RegisterType<Aspect, StartAspect>("Start");
			services.RegisterType<Aspect, CheckAspect>("Check");

			AspectManager manager = new AspectManager(services, null);
			manager.Startup();

			Assert.Equal(2, manager.Aspects.Count);
			StartAspect start = services.Resolve<StartAspect>();
			CheckAspect check = services.Resolve<CheckAspect>();
			Assert.Same(check, services.Resolve<Aspect>(typeof(CheckAspect).FullName));
			Assert.Contains(start, manager.Aspects);
			Assert.Equal(1, start.Runs);
			Assert.Same(manager, check.Manager);

			int changes = 0;
			check.SelectionChanged += (s, e) => changes++;
			manager.SelectedAspect = start;
			check.IsSelected = true;
			check.IsSelected = true;
			Assert.Same(check, manager.SelectedAspect);
			Assert.False(start.IsSelected);
			Assert.Equal(1, changes);
			manager.SelectedAspect = null;
			Assert.Same(check, manager.SelectedAspect);

			manager.Terminate();
			Assert.Null(manager.SelectedAspect);
			Assert.Equal(2, changes);
		}

		/// <summary>
		/// The settings dialog's colour page shows the project manager's group colours, also one
		/// that the settings dialog stored under its own group name.
		/// </summary>
		[Fact]
		public void TheColourPageShowsTheProjectManagersGroupColours()
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			try
			{
				ProjectManager.Instance.SetDefaultFieldGroupColor(false);
				ProjectManager.Instance.GroupColors[BusinessFieldGroup.Vendor] = Color.Blue;

				using (ColorizeFieldGroups page = new ColorizeFieldGroups())
				{
					Assert.Equal(Color.Blue.ToArgb(), page.ColorControl.VendorGroupColor.ToArgb());
					Assert.Equal(Color.Coral.ToArgb(), page.ColorControl.CompanyCodeGroupColor.ToArgb());
					Assert.Equal(Color.SteelBlue.ToArgb(), page.ColorControl.SelectedTableRowColor.ToArgb());
					Assert.Equal(Color.Red.ToArgb(), page.ColorControl.SelectedFieldErrorColor.ToArgb());
					Assert.False(page.ColorControl.ColorChanged);

					// its default button brings the default colours back and marks them as chosen
					page.Show();
					((Button)page.Controls.Find("button3", true)[0]).PerformClick();
					Assert.Equal(Color.Maroon.ToArgb(), page.ColorControl.VendorGroupColor.ToArgb());
					Assert.True(page.ColorControl.DefaultColor);
					Assert.True(page.ColorControl.ColorChanged);
				}
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}

		/// <summary>
		/// The settings dialog shows the validation user's options to the user role and the
		/// customizing options to the others; the database button is off while a profile is in use.
		/// </summary>
		[Fact]
		public void TheSettingsDialogShowsTheRolesOptions()
		{
			NormDesignerTests.EnsureDisplay();
			ProjectManagerTests.NewHome();
			try
			{
				using (ShellSettingsDialog dialog = new ShellSettingsDialog())
				{
					Assert.True(dialog.Controls.Find("button2", true)[0].Enabled);
					dialog.Role = Role.User;
					dialog.ClickToSubmit = true;
					dialog.DeactivatePolling = true;
					dialog.TabKey = Keys.F2;
					Assert.True(dialog.ClickToSubmit);
					Assert.True(dialog.DeactivatePolling);
					Assert.False(((CheckBox)dialog.Controls.Find("cbDeactivatePolling", true)[0]).Checked);
					Assert.Equal(Keys.F2, dialog.TabKey);
					Assert.True(((CheckBox)dialog.Controls.Find("cbTabKey", true)[0]).Checked);

					dialog.Role = Role.Admin;
					Assert.False(dialog.ClickToSubmit);
					dialog.TabKey = Keys.None;
					Assert.False(((CheckBox)dialog.Controls.Find("cbTabKey", true)[0]).Checked);
				}

				ProjectManager.Instance.CreateProject(new GenericApplicationStrategy(new CountryDisplayItem("United Kingdom", "en-GB")), "Letters");
				using (ShellSettingsDialog dialog = new ShellSettingsDialog())
				{
					Assert.False(dialog.Controls.Find("button2", true)[0].Enabled);
				}
			}
			finally
			{
				ProjectManagerTests.ForgetHome();
			}
		}
	}
}
