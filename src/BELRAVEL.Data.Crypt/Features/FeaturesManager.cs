/*
 * Holds named feature sets loaded from XML and the name of the active one, and answers feature
 * queries against that active set. On first use, Instance loads the sets through FeatureSetLoader
 * and applies the OEM activation key, or the installed key when there is no OEM key, through
 * Activator.SetFeatures. SetFeatures writes ActiveFeatureSet and calls back into CheckFeatureSet.
 * Queries first run CheckFeatureSet, which works out the expected set again from the current key
 * and throws on a mismatch, and then look the key up in the active set. Most members start with
 * TokenTransfer.CheckToken, passing the calling assembly's location and the member name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Security.Permissions;
using Microsoft.Win32;
using BELRAVEL.Security;
using BELRAVEL.Data.Crypt;
using BELRAVEL.Exceptions;
using Activator = BELRAVEL.Security.Activator;



namespace BELRAVEL.Features {
	[StrongNameIdentityPermission(SecurityAction.LinkDemand,PublicKey="00240000048000009400000006020000002400005253413100040000010001005dfd3042e83d8edc452ca3b8f41022d73c591b9c720a43e43d0f722b3b27d0f5867f4aaedae1695df1aadaf6da9c5a8c9aa56fd01d2d05d702c321e2dd81240e96ab0cd4299b6cec1cc7162e79788ac3b57354cd0c08f30d90dd427f6e3652a49aab53f0c5f0eba9fbce84b0e2895974656a149126826e8e6245afeaab45e6a9")]
	public sealed partial class FeaturesManager {

		#region Statics
			private static FeaturesManager instance=null;

			public static FeaturesManager Instance{
				get{
					if(instance==null){
						// The field is assigned before loading and SetFeatures run. SetFeatures
						// reads Instance again, and because the field is already set it gets this
						// same object instead of creating another one.
						instance =new FeaturesManager();
                        FeatureSetLoader.LoadFeatures();  
                        ActivationKey akey = Activator.GetOEMActivationKey();
                        if (akey == null)
                            akey = Activator.GetInstalledActivationKey();
                        Activator.SetFeatures(akey);
					}
				 return instance;
				}
			}
			
			
			/// <summary>
			/// Remove before Add replaces a set that has the same name instead of throwing on a
			/// duplicate key. Returns null, and registers nothing, when loading fails or the set
			/// has no name.
			/// </summary>
			internal FeatureSet AddFeatureSet( XmlDocument document){ 
				TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "AddFeatureSet");
				FeatureSet fs = BELRAVEL.Features.FeatureSetLoader.Load(document);
				if(fs!=null && !( string.IsNullOrEmpty(fs.Name) )) {
					m_FeatureSets.Remove(fs.Name);
					m_FeatureSets.Add(fs.Name, fs);
					return fs;
				}
				return null;
			}
		


		#endregion


		
		/// <summary>
		/// The active set name is kept in an unmanaged holder made by MachineIdHolder.Create rather
		/// than in a managed string.
		/// </summary>
		private unsafe ActiveFeatureSetHolder* m_ActiveFeatureSet;

		private Dictionary<string, FeatureSet> m_FeatureSets;

        /// <summary>
        /// A null name gives false rather than reaching ContainsKey, which would throw.
        /// </summary>
        internal bool Exists(string featureSetName){
			if( featureSetName!= null && m_FeatureSets.ContainsKey(featureSetName ))
				return true;	
			return false;
		}

		public event EventHandler OnFeatureSetChanged;
		private void FireOnFeatureSetChanged(){
			OnFeatureSetChanged?.Invoke( this, EventArgs.Empty );
		}

		/// <summary>
		/// Returns null for an unknown name; a null name makes TryGetValue throw
		/// ArgumentNullException.
		/// </summary>
		internal FeatureSet GetFeatureSet(string featureSetName){
			FeatureSet fs = null;
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "GetFeatureSet");
			m_FeatureSets.TryGetValue(featureSetName, out fs);
			return fs;
		}

		public unsafe string ActiveFeatureSet{
			get{
				TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "ActiveFeatureSet");

				ActiveFeatureSetHolder* holder = m_ActiveFeatureSet;
				char* data = (char*)holder;
				// Names longer than 7 characters are read through pData. Shorter ones are read in
				// place from the start of the holder, up to the terminating null character.
				if( holder->length > 7 ) {
					data = (char*)holder->pData;
				}
				string value = new string( data );

				// Keeps the manager reachable until the string has been copied out of the holder.
				GC.KeepAlive( this );

				return value;
			}
			set{
				// No check on the value; the new holder replaces the old pointer and then
				// listeners are told of the change.
				m_ActiveFeatureSet = (ActiveFeatureSetHolder*)MachineIdHolder.Create(value);
				FireOnFeatureSetChanged();
			}
		}

		/// <summary>
		/// The expected set comes from the OEM key, else the installed key. XML embedded in the key
		/// wins over its set name, and a set name is looked up only among registered sets. Throws
		/// when only one of expected and active exists, or when their names differ. For example, a
		/// key naming "Pro" with "Basic" active throws with ("Pro", "Basic"). Neither existing
		/// passes.
		/// </summary>
		public void CheckFeatureSet(){
            FeatureSet activeFeatureSet;
			XmlDocument fsdoc;

			ActivationKey akey= Activator.GetOEMActivationKey();
            if (akey == null)
                akey = Activator.GetInstalledActivationKey();
            activeFeatureSet = null;
			if(akey!=null){
				fsdoc = akey.FeatureSetXml;
				if(fsdoc!=null){
					activeFeatureSet = FeatureSetLoader.Load(fsdoc);
				}
				else if(!string.IsNullOrEmpty( akey.FeatureSetName))
                    activeFeatureSet = GetFeatureSet(akey.FeatureSetName);
			}

			if(activeFeatureSet==null){
				if(!string.IsNullOrEmpty(ActiveFeatureSet)){
					throw new FeatureSetCheckException(null, ActiveFeatureSet);
				}
            }else{
				if( string.IsNullOrEmpty( ActiveFeatureSet)){
					throw new FeatureSetCheckException(activeFeatureSet.Name, null);
				}
				if( !activeFeatureSet.Name.Equals( ActiveFeatureSet)){
					throw new FeatureSetCheckException( activeFeatureSet.Name, ActiveFeatureSet);
				}
			}
		}
		

		/// <summary>
		/// A missing feature takes defaultValue before comparing. For example, with T bool, a
		/// missing key, default false and expected false, the default shortcut returns. With
		/// expected true, it throws with expected true and found false.
		/// </summary>
		public void CheckFeature<T>(string key, T expectedValue, T defaultValue){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "CheckFeature");
			CheckFeatureSet();
			T featureValue;
			if(!TryGetFeature<T>(key, out featureValue)){
				featureValue = defaultValue;
			}
			if(default(T).Equals(featureValue) ){
				if(default(T).Equals(expectedValue)){
					return;
				}
			}
			if(!featureValue.Equals(expectedValue))
				throw new FeatureCheckException(key, this.ActiveFeatureSet, expectedValue, featureValue);
		}

		/// <summary>
		/// Returns defaultValue when the key is empty, no set is active, the active set is not
		/// registered, or the key is absent from it.
		/// </summary>
		public T GetFeatureValue<T>(string key, T defaultValue){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "TryGetFeature");
			CheckFeatureSet();
			if(string.IsNullOrEmpty(key) || string.IsNullOrEmpty(this.ActiveFeatureSet))
				return defaultValue;
			FeatureSet fset=null;
			if(!m_FeatureSets.TryGetValue(this.ActiveFeatureSet, out fset) || fset == null)
				return defaultValue;
			T val=defaultValue;
			if(!fset.TryGet<T>(key, out val))
				return defaultValue;

			return val;
		}


		/// <summary>
		/// Leaves ActiveFeatureSet unchanged, so later lookups fall back to their defaults until
		/// sets are added again.
		/// </summary>
		public void ClearFeatureSets(){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "ClearFeatureSets");
			m_FeatureSets.Clear();
		}

		public void RemoveFeatureSet(string key){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "RemoveFeatureSet");
			if(!string.IsNullOrEmpty(key))
				m_FeatureSets.Remove(key);
		}
		

		
		/// <summary>
		/// Same lookup path as GetFeatureValue, but it reports success and leaves default(T) on
		/// failure.
		/// </summary>
		private bool TryGetFeature<T>(string key, out T value){
			FeatureSet fset=null;
			value = default(T);
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "TryGetFeature");
			if(string.IsNullOrEmpty(key) || string.IsNullOrEmpty(this.ActiveFeatureSet))
				return false;
			if(!m_FeatureSets.TryGetValue(this.ActiveFeatureSet, out fset) || fset == null)
				return false;
			return fset.TryGet<T>(key,out value);
		}

    }
}
