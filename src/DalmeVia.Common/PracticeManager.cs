/*
 * Keeps the registry of practices behind a singleton created on first access. Register adds a
 * practice to the instance list and stores its parameters in a static dictionary by id, and
 * lookups search the list. RegisterBob fills the registry once from the params types found in the
 * pluginsBob folder.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;

namespace DalmeVia.Common
{
	public class PracticeManager
	{
		protected List<Practice> practices = new List<Practice>();
		/// <summary>
		/// Static, so shared by every instance; registering an id again overwrites its entry.
		/// </summary>
		protected static Dictionary<string, PractPar> practPars = new Dictionary<string, PractPar>();

		private static PracticeManager instance = null;
		public static PracticeManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new PracticeManager();
				}

				return instance;
			}
		}

		public static bool PracticeCanUserField(Practice practice)
		{
			if (practPars.ContainsKey(practice.Id))
			{
				// An id never registered yields false.
				return practPars[practice.Id].CanUserField;
			}
			else
			{
				return false;
			}
		}

		public void Register(string name, string id, string group, bool canART = true, bool canUserField = false)
		{
			practPars[id] = new PractPar(name, id, group, canART, canUserField);
			practices.Add(new Practice(name, id, group, canART));
		}

		public void Register(Practice practice, bool canUserField = false)
		{
			practPars[practice.Id] = new PractPar(practice.Name, practice.Id, practice.Group, practice.CanART, canUserField);
			// The list is not checked for duplicates; the same id can be added twice and lookups
			// find the first.
			practices.Add(practice);
		}

		public List<Practice> GetPractices(string group)
		{
			List<Practice> lp = new List<Practice>();
			foreach (var p in practices)
			{
				if (p.Group == group)
					lp.Add(p);
			}
			return lp;
		}

		public List<Practice> GetPractices()
		{
			List<Practice> lp = new List<Practice>();
			foreach (var p in practices)
			{
                // The list is new but holds the registered objects themselves, not copies.
                lp.Add(p);
			}
			return lp;
		}

		public Practice GetPractice(string id)
		{
			foreach (var p in this.practices)
			{
				if (p.Id == id)
				{
					// Returns a copy, so changes to it do not reach the registry.
					return (Practice)p.Clone();
				}
			}
			return null;
		}

        public Practice GetPractice(string id, string group)
        {
            foreach (var p in this.practices)
            {
                if (p.Id == id && p.Group == group)
                {
                    return (Practice)p.Clone();
                }
            }
            return null;
        }

        private bool bobRegistered = false;
		public bool iccRegistered = false;
		public void RegisterBob()
		{
			if (bobRegistered)
				return; 
			var pm = new PluginManager(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "pluginsBob"));
			foreach (var type in pm.Practiceplugins)
			{
				// Each type needs a public parameterless constructor or CreateInstance throws; the
				// types are BobParams subclasses, which Register accepts as a Practice.
				BobParams pc = Activator.CreateInstance(type) as BobParams;
				Register(pc, canUserField: true);
			}
			// Set only after every type registered, so a failed call leaves the flag false and a
			// later call scans again.
			bobRegistered = true;
		}
	}
}
