/*
 * Manages activation keys. It reads the installed key, a base64 string stored under the product's
 * activation registry path, and holds an OEM key in memory that is consulted before the installed
 * key. It creates new keys from site codes and decides whether this machine is activated.
 * Installing a key or setting an OEM key goes through SetFeatures, which pushes the key's feature
 * set into FeaturesManager and then runs CheckFeatureSet. Prepare runs MachineId.SetId on a new
 * thread and PrepareNoThread on the calling one; GetMachineId reads MachineId.IdHolder.
 */
using System;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using System.Security.Permissions;
using Lannevia.Version;
using BELRAVEL.Features;
using BELRAVEL.Data.Crypt;

namespace BELRAVEL.Security {
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="00240000048000009400000006020000002400005253413100040000010001005dfd3042e83d8edc452ca3b8f41022d73c591b9c720a43e43d0f722b3b27d0f5867f4aaedae1695df1aadaf6da9c5a8c9aa56fd01d2d05d702c321e2dd81240e96ab0cd4299b6cec1cc7162e79788ac3b57354cd0c08f30d90dd427f6e3652a49aab53f0c5f0eba9fbce84b0e2895974656a149126826e8e6245afeaab45e6a9")]
	public sealed partial class Activator {

		private partial class MachineId {
			/// <summary>
			/// Uses the same layout that FeaturesManager reads: up to 7 characters inline, longer
			/// text through pData.
			/// </summary>
			public unsafe static MachineIdHolder* IdHolder;
		}

        /// <summary>
        /// Lives only in memory and is never written to the registry; it is set through
        /// SetOEMActivationKey or OEMActivation.
        /// </summary>
        static private ActivationKey oemActivationKey = null;

		/// <summary>
		/// A null key falls back to the installed key; with neither, it returns and leaves the
		/// active set unchanged. Embedded XML becomes active only if it loads with a name.
		/// Otherwise the key's set name, which may be empty, becomes active. The final
		/// CheckFeatureSet may throw FeatureSetCheckException.
		/// </summary>
		internal static void SetFeatures(ActivationKey activationKey) {
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "SetFeatures");
			if (activationKey == null) {
				activationKey = GetInstalledActivationKey();
				if (activationKey == null)
					return;
            }
			FeaturesManager fm = FeaturesManager.Instance;


			XmlDocument fsxml = activationKey.FeatureSetXml;
            FeatureSet fs2 = null;
			if ( fsxml != null) {
				fs2 = fm.AddFeatureSet(fsxml);
				if (fs2 != null){
					fm.ActiveFeatureSet = fs2.Name;
				}
			}
			else {
				string setName = activationKey.FeatureSetName;

                fm.ActiveFeatureSet = setName;
			}

			fm.CheckFeatureSet();

		}

		/// <summary>
		/// Returns without waiting for the thread to finish.
		/// </summary>
		public static void Prepare(){
			new Thread(new ThreadStart(MachineId.SetId)).Start();
		}

		public static void PrepareNoThread() {
			MachineId.SetId();
		}

		/// <summary>
		/// The OEM key is checked with OEM allowed, so it passes without a machine id. The
		/// installed key must carry this machine's id. Any exception gives false.
		/// </summary>
		public static bool IsActivated(){
            try {
                if (CheckActivationKeyImpl(oemActivationKey, true))
                    return true;
                return CheckActivationKeyImpl(GetInstalledActivationKey(), false);
            } catch (Exception) {
            }
            return false;
        }


        /// <summary>
        /// True only for a test key without a machine id. The OEM key must be marked OEM, and the
        /// installed key must not be.
        /// </summary>
        public static bool IsTestActivated() {
            try {
                TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "IsTestActivated");
                ActivationKey ak = GetOEMActivationKey();
                if ((ak != null) && 
					(ak.IsValid || ak.IsTestKey) && ak.IsOEM && ak.IsTestKey && string.IsNullOrEmpty(ak.MachineId)) 
					return true;
				ak = GetInstalledActivationKey();
				if ((ak != null) && 
					(ak.IsValid || ak.IsTestKey) && !ak.IsOEM && ak.IsTestKey && string.IsNullOrEmpty(ak.MachineId)) 
					return true;
            } catch (Exception) {
            }
            return false;
        }

		/// <summary>
		/// Packs the machine id, the computer name ("Unknown" when empty) and the build version as
		/// base64; CreateActivationKey reads this format back.
		/// </summary>
		public static string GetSiteCode(){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "GetSiteCode");

			SiteCode scode = new SiteCode();
			scode.MachineId = Activator.GetMachineId();
			if(SystemInformation.ComputerName != null && SystemInformation.ComputerName.Length>0)
				scode.ComputerName = SystemInformation.ComputerName;
			else
				scode.ComputerName = "Unknown";
			scode.Version = Product.BuildVersion;


			return scode.ToBase64();
		}

	


		[ExecutionAccess]
		public static void RefreshActiveFeautures(){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "RefreshActiveFeautures");
			ActivationKey akey=null;
            if (oemActivationKey != null) {
				akey = oemActivationKey;
			}
			else {
				akey = GetInstalledActivationKey();
			}
			SetFeatures(akey);
		}

		[ExecutionAccess]
		public static ActivationKey GetInstalledActivationKey(){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "GetInstalledActivationKey");
			string srKey = GetInstalledActivationKeyString();
			if(string.IsNullOrEmpty(srKey))
				return null;
			ActivationKey key = new ActivationKey();
			key.FromBase64( srKey);
			return key;		
		}


		[ExecutionAccess]
		public static string GetInstalledActivationKeyString(){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "GetInstalledActivationKey");
			RegistryKey rkey = Registry.LocalMachine.OpenSubKey( Activator.GetRegistryActivationPath(), false );
			if(rkey==null)
				return null;
			return rkey.GetValue(string.Empty) as string;
		}


		[ExecutionAccess]
		public static string GetInstalledLicenseKey(){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "GetInstalledLicenseKey");
			RegistryKey rkey = Registry.LocalMachine.OpenSubKey( Activator.GetRegistryActivationPath(), false );
			if(rkey==null)
				return null;
			return rkey.GetValue("LicenseKey") as string;
		}


		/// <summary>
		/// Non-test keys are bound to the site code's machine id, and a site code without one
		/// throws ArgumentException("sitecode"). Test keys carry no machine id, which
		/// IsTestActivated requires. The version is taken from the site code, that is from the
		/// requesting machine's build, and a missing version also throws.
		/// </summary>
		public static string CreateActivationKey(string sitecode, string licensekey,int validDays, bool testKey, string featureSet, bool uncryptedFeaturesAllowed){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "CreateActivationKey");

			SiteCode scode = new SiteCode();
			scode.FromBase64( sitecode);

			ActivationKey akey = new ActivationKey();
			akey.LicenseKey = licensekey;
			akey.ValidDays = validDays;
			akey.ActivateDate = DateTime.Today;

           
			if(!string.IsNullOrEmpty( featureSet))
				akey.PlainFeatureSet = featureSet;

			if(testKey)
				akey.IsTestKey = true;
			else {
				if(scode.MachineId== null)
					throw new ArgumentException("sitecode");
				akey.MachineId = scode.MachineId;
			}
			if(uncryptedFeaturesAllowed)
				akey.IsUncryptedFeaturesAllowed = true;

            if (scode.ComputerName != null && scode.ComputerName.Length > 0)
                akey.ComputerName = scode.ComputerName;
            else
                akey.ComputerName = "Unknown";

			if(scode.Version== null)
				throw new ArgumentException("sitecode");
			akey.Version = scode.Version;



			return akey.ToBase64();
		}

		/// <summary>
		/// OEM keys are not bound to a machine, and they carry this build's version. An empty token
		/// leaves PublicKeyToken unset.
		/// </summary>
		public static string CreateOEMActivationKey(string oemName,string licensekey,string publicKeyToken, int validDays, bool testKey, string featureSet, bool uncryptedFeaturesAllowed){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "CreateOEMActivationKey");
			ActivationKey akey = new ActivationKey();
			akey.LicenseKey = licensekey;
			akey.ValidDays = validDays;
			akey.ActivateDate = DateTime.Today;
			akey.Version = Product.BuildVersion;
			if(!string.IsNullOrEmpty( featureSet))
				akey.PlainFeatureSet = featureSet;
			if(uncryptedFeaturesAllowed)
				akey.IsUncryptedFeaturesAllowed = true;
			akey.IsOEM = true;
			akey.OEMName= oemName;
			akey.IsTestKey = testKey;
			if(!(publicKeyToken==null || publicKeyToken.Length==0))
				akey.PublicKeyToken = publicKeyToken;

			return akey.ToBase64();
		}

		/// <summary>
		/// Checks run in this order: OEM flag, validity, then, only for non-COM callers with
		/// non-test keys, the token. The token must be 16 characters and equal the caller
		/// assembly's public key token as lowercase hex; for example, bytes 0x0a, 0xff give "0aff".
		/// This path requires IsValid even for test keys, while SetOEMActivationKey also accepts
		/// invalid test keys.
		/// </summary>
		public static void OEMActivation(byte[] key, Assembly callingAssembly, bool fromCom){
			ActivationKey akey = new ActivationKey();
			akey.FromBytes(key);
			if(!akey.IsOEM)
				throw new ArgumentException(Crypter.LoadResourceString("Errors.ActivationKey.NoOEM"),"key");
			if(!akey.IsValid)
				throw new ArgumentException(Crypter.LoadResourceString("Errors.ActivationKey.OEMButNotValid"),"key");
			if(!fromCom && !akey.IsTestKey){
				if(akey.PublicKeyToken==null)
					throw new ArgumentException(Crypter.LoadResourceString("Errors.ActivationKey.OEMAndValidButNoPublicKey"),"key");
				if(akey.PublicKeyToken.Length!=16)
					throw new ArgumentException(Crypter.LoadResourceString("Errors.ActivationKey.OEMAndValidAndPublicKeyButLength"),"key");
				byte[] data = AssemblyName.GetAssemblyName(callingAssembly.Location).GetPublicKeyToken();
				if(data==null)
					throw new ArgumentException(Crypter.LoadResourceString("Errors.ActivationKey.CallingAssemblyNoStringName"),"key");
				StringBuilder sb = new StringBuilder();
				for(int i=0; i<data.Length; i++){
					byte b= data[i];
					sb.Append(b.ToString("x2"));
				}
				if(!sb.ToString().Equals(akey.PublicKeyToken))
					throw new ArgumentException(Crypter.LoadResourceString("Errors.ActivationKey.OEMAndValidAndPublicKeyButMismatch"),"key");
			}

			SetOEMActivationKey(akey);

		}

		/// <summary>
		/// With an OEM key, returns the OEM name. Otherwise it reads "UserName" under the product
		/// registry base: an empty string if the value is missing, null if the key is missing.
		/// </summary>
		static public string UserName{
			get{
				if(IsOEMActivationKey())
					return oemActivationKey.OEMName;
				using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey( Product.RegistryBase, false ) ) {
					if(rkey!=null )
						return rkey.GetValue("UserName", string.Empty) as string;
				}
				return null;
			}
		}

		/// <summary>
		/// Always null while an OEM key is set.
		/// </summary>
		static public string Organisation{
			get{
				if(IsOEMActivationKey())
					return null;
				using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey( Product.RegistryBase, false ) ) {
					if(rkey!=null )
						return rkey.GetValue("Organisation", string.Empty) as string;
				}
				return null;
			}
		}

		[ExecutionAccess]
		public static ActivationKey InstallActivationKey(string activateCode){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "InstallActivationKey");
			ActivationKey key = new ActivationKey();
			key.FromBase64(activateCode);
			if(!key.HasActivateDate)
				key.ActivateDate = DateTime.Today;
			RegistryKey regkey = Registry.LocalMachine.CreateSubKey( GetRegistryActivationPath());
			if(regkey==null )
				throw new ApplicationException(Crypter.LoadResourceString("Errors.InstallingActivationKey"));
			regkey.SetValue(string.Empty, key.ToBase64());

			InstallLicenseKey( key.LicenseKey );

			SetFeatures(GetInstalledActivationKey());
			return key;

		}


		[ExecutionAccess]
		public static bool CheckActivationKey(string activateCode, bool allowOEM){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "CheckActivationKey");
			return CheckActivationKeyImpl(activateCode, allowOEM);
		}


		public static ActivationKey GetOEMActivationKey(){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "GetOEMActivationKey");
			return oemActivationKey;
		}

		/// <summary>
		/// Null clears the OEM key, and SetFeatures(null) then falls back to the installed key. A
		/// non-null key must be OEM and either valid or a test key. The closing CheckFeatureSet
		/// still runs when SetFeatures returned early because no key was found.
		/// </summary>
		public static void SetOEMActivationKey(ActivationKey activationKey){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "SetOEMActivationKey");
			if(activationKey!=null){
				if(!activationKey.IsOEM)
					throw new ArgumentException(Crypter.LoadResourceString("Errors.ActivationKey.NoOEM"),"activationKey");
				if(!(activationKey.IsValid || activationKey.IsTestKey))
					throw new ArgumentException(Crypter.LoadResourceString("Errors.ActivationKey.OEMButNotValid"),"activationKey");
			}
			oemActivationKey=activationKey;
			if (oemActivationKey != null)
				SetFeatures(activationKey);
			else
				SetFeatures(null);
			FeaturesManager.Instance.CheckFeatureSet();
		}

		public static bool IsOEMActivationKey(){
			return (oemActivationKey!=null);
		}

		/// <summary>
		/// Reads the holder the same way as ActiveFeatureSet: more than 7 characters through pData,
		/// otherwise inline.
		/// </summary>
		public static unsafe string GetMachineId() {
			TokenTransfer.CheckToken( Assembly.GetCallingAssembly().Location, "GetMachineId" );
			MachineIdHolder* holder = MachineId.IdHolder;
			char* data = (char*)holder;
			if( holder->length > 7 ) {
				data = (char*)holder->pData;
			}
			string id = new string( data );
			return id;
		}

		private static string GetRegistryActivationPath(){
			return Product.RegistryActivationPath;
		}


		/// <summary>
		/// Passes only a valid non-test key that either carries this machine's id, or is OEM while
		/// OEM is allowed. A test key is always rejected here.
		/// </summary>
		private static bool CheckActivationKeyImpl(ActivationKey activationKey, bool allowOEM){
			if(activationKey == null)
				return false;
			try {
				string mid = activationKey.MachineId;
				return ((activationKey.IsValid) && (!activationKey.IsTestKey) && ((mid!=null && mid.Equals(GetMachineId())) || (allowOEM && activationKey.IsOEM)));
			}
			catch(Exception){
			}
			return false;
		}

		private static bool CheckActivationKeyImpl(string activateCode, bool allowOEM){
			try {
				ActivationKey key = new ActivationKey();
				key.FromBase64(activateCode);
				return CheckActivationKeyImpl(key,allowOEM);
			}
			catch(Exception){
			}
			return false;
		}

		/// <summary>
		/// CreateSubKey opens the key if it exists or creates it; a null result throws
		/// ApplicationException.
		/// </summary>
		private static void InstallLicenseKey(string licensekey){
			TokenTransfer.CheckToken(Assembly.GetCallingAssembly().Location, "InstallLicenseKey");
			RegistryKey rkey = Registry.LocalMachine.CreateSubKey( GetRegistryActivationPath());
			if(rkey==null )
				throw new ApplicationException(Crypter.LoadResourceString("Errors.InstallingActivationKey"));
			rkey.SetValue("LicenseKey", licensekey);
		}

	}
}
