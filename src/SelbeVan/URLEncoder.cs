using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Text;
using System.Xml;

namespace SelbeVan
{
    using System.Runtime.InteropServices;

	[Guid("F1EE5574-5941-4F44-8886-B4C6BF133C9D")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces(typeof(IURLEncoder))]
	public class URLEncoder : IURLEncoder
	{


		/// <summary>
		/// Groups by index: 1 document id, 2 version build, 3 version-build suffix, 4 version
		/// iteration, 6 product version, 7 locale, 8 trailing digits, 9 "." plus file name, 10 file
		/// name, 11 "_" or "~" indicator. The "." before the file name is unescaped, so any
		/// character separates it.
		/// </summary>
		private string revnum_pattern = "^([a-zA-Z]+)([0-9]+(-[0-9]+[a-zA-Z]*)?)((-[a-z])?)(-[a-z]+)(-[_a-zA-Z]+)?(-[0-9]+)?(.([a-zA-Z0-9#._-]+))?([_~])?$";

		/// <summary>
		/// Returns an empty string if any argument is null or empty, so callers get no partial
		/// link. Each value passes through XmlConvert.EncodeName, not URL encoding.
		/// </summary>
		public string CreateEncodedPELBETORUrl(string root, string product, string version, string locale, string context, string module, string type)
		{
			if (root == null || product == null || version == null || locale == null || context == null || module == null || type == null)
				return "";
			if (root.Length == 0 || product.Length == 0 || version.Length == 0 || locale.Length == 0 || context.Length == 0 || module.Length == 0 || type.Length == 0)
				return "";

			string key = Utils.GetKey();
			// The token is a fixed plaintext encrypted under the date key; a fresh salt and IV
			// make it differ on every call.
			string en_key = Utils.PELBETOREncryption("Vignette", key);

			StringBuilder PELBETORUrl = new StringBuilder();
			PELBETORUrl.Append(root);
			PELBETORUrl.Append("?");
			PELBETORUrl.Append("product=" + XmlConvert.EncodeName(product));
			PELBETORUrl.Append("&version=" + XmlConvert.EncodeName(version));
			PELBETORUrl.Append("&locale=" + XmlConvert.EncodeName(locale));
			PELBETORUrl.Append("&context=" + XmlConvert.EncodeName(context));
			PELBETORUrl.Append("&module=" + XmlConvert.EncodeName(module));
			PELBETORUrl.Append("&type=" + XmlConvert.EncodeName(type));
			PELBETORUrl.Append("&key=" + en_key);

			return PELBETORUrl.ToString();
		}


		/// <summary>
		/// The Input list is sorted in place unless preserve is true, so the caller sees the new
		/// order afterwards.
		/// </summary>
		public string CreateOFHUrl(string root, List<string> Input, string tenant, string type, string locale, bool preserve)
		{
			StringBuilder OFHUrl = new StringBuilder();
			OFHUrl.Append(root);

			string ml_encoded = compress(Input, locale, preserve);

			OFHUrl.Append("?type=");

			// Only an empty type falls back to "ofh1"; a null type is appended as nothing.
			if (type == "")
			{
				type = "ofh1";
			}
			OFHUrl.Append(type);
			OFHUrl.Append("&ml=");
			OFHUrl.Append(ml_encoded);
			OFHUrl.Append("&t=");
			OFHUrl.Append(tenant);

			string key = Utils.GetKey();
			string en_key = Utils.PELBETOREncryption("Vignette", key);

			OFHUrl.Append("&key=");
			OFHUrl.Append(en_key);

			return (OFHUrl.ToString());

		}


		/// <summary>
		/// Output starts with the requested locale. Each new document id starts with "$"; entries
		/// under the same id are joined with ",". A shared product version or locale is written
		/// once after the leading locale and then left out of each entry.
		/// </summary>
		private string compress(List<string> Input, string locale, bool preserve)
		{
			// Count() on a null list throws before this check can return.
			if (Input.Count() == 0)
			{
				return "";
			}

			//The assumption here is that if the caller passed in a list that it does not want
			//sorted we should not sort it

			if (!preserve)
			{
				// Sorting groups equal document ids next to each other, so the "$" grouping below
				// writes each id once.
				Input.Sort();
			}

			StringBuilder encoded_val = new StringBuilder();
			encoded_val.Append(locale);

			// Sentinel meaning no value has been seen yet; it marks the first document.
			string product_ver = "NotAPossibleValue";
			bool correct_ver = true;
			string rev_locale = "NotAPossibleValue";
			bool correct_locale = true;

			List<string[]> doc_stack = new List<string[]>();

			//Determine if the version and locale are constant for the entire set
			//They must be identical
			foreach (string incoming_doc in Input)
			{
				string[] doc = { "", "", "", "", "", "", "", "", "" };
				ParseRevnum(incoming_doc, doc);

				if (correct_ver && product_ver != doc[3])
				{
					if (product_ver == "NotAPossibleValue")
					{
						product_ver = doc[3];
					}
					else if ((product_ver != "" && product_ver.CompareTo(doc[3]) != 0)
							|| (product_ver == "" && doc[3] != ""))
					{
						correct_ver = false;
					}
				}
				if (correct_locale && rev_locale.CompareTo(doc[2]) != 0)
				{
					if (rev_locale == "NotAPossibleValue")
					{
						rev_locale = doc[2];
					}
					else if (rev_locale.CompareTo(doc[2]) != 0)
					{
						correct_locale = false;
					}
				}

				doc_stack.Add(doc);
			}
			// A single document is never given shared values; its version and locale stay inside
			// its own entry.
			if (Input.Count() < 2)
			{
				correct_ver = false;
				correct_locale = false;
			}

			if (correct_ver && product_ver != "")
			{
				encoded_val.Append("-");
				encoded_val.Append(product_ver);
			}
			if (correct_locale && rev_locale != "")
			{
				encoded_val.Append("-");
				encoded_val.Append(rev_locale.ToUpper());
			}


			string previous_doc = "";
			string previous_version_build = "";
			string previous_version_iteration_lead = "";
			string new_rev = "";
			string new_dec = "";
			foreach (string[] doc in doc_stack)
			{
				// An empty previous id never matches, so an empty document id opens a new "$"
				// group each time.
				if (previous_doc == "" || previous_doc.CompareTo(doc[0]) != 0)
				{
					encoded_val.Append("$");
					previous_doc = doc[0];
					previous_version_iteration_lead = "";
					previous_version_build = "";
					encoded_val.Append(previous_doc);
				}
				
				else
				{
					encoded_val.Append(",");
				}

				//if the version or locale is the same for all documents, we do not include it in the encoding
				new_rev = doc[1];
				if (!correct_locale)
				{
					if (doc[2] != "" && doc[2] != ".")
					{
						new_rev = new_rev + "-";
						new_rev = new_rev + doc[2].ToUpper();
					}
				}

				// The version build is written only when it differs from the previous entry in the
				// same group.
				if (previous_version_build == "" || previous_version_build.CompareTo(new_rev) != 0)
				{
					encoded_val.Append(new_rev);
					previous_version_build = new_rev;
					previous_version_iteration_lead = "";
				}

				new_dec = "";
				// if the topic and locale are defaults, we omit the topic
				if (doc[4] != "")
				{
					new_dec = new_dec + doc[4]; // topic
				}
				// If the locale is the same as the requested locale, it is omitted
				if (doc[5] != "" && (locale.CompareTo(doc[5]) != 0))
				{
					new_dec = new_dec + "-";
					new_dec = new_dec + doc[5]; // Locale
				}

				//if there is a extension (.xml, .fm, .doc, etc)
				if (doc[7] != "")
				{
					new_dec = new_dec + ".";
					// "#" becomes "%23" so the file name does not start a URL fragment.
					new_dec = new_dec + doc[7].Replace("#", "%23"); // extension
				}


				if (previous_version_iteration_lead == "" || previous_version_iteration_lead.CompareTo(doc[2]) != 0)
				{
					if (previous_version_iteration_lead != "" && encoded_val.ToString().Substring(encoded_val.Length - 1, 1) != ",")
					{
						encoded_val.Append(",");
					}
					previous_version_iteration_lead = new_dec;

					
					if (correct_ver == false)
					{
						if (doc[3] != "")
						{
							encoded_val.Append(doc[3]);
							encoded_val.Append("-");
						}
					}

					encoded_val.Append(previous_version_iteration_lead);

					if (doc[8] != "")
					{
						encoded_val.Append(doc[8]); //the active indicator
					}
				}
			}//end for
			return encoded_val.ToString();
		}

		/// <summary>
		/// Rebuilds doc_id from its parsed parts, putting in the given version, locale and topic
		/// where they are not empty, then appends the result to Input.
		/// </summary>
		public void AddDocument(ref List<string> Input, string doc_id, string version, string topic, bool active, bool exclude, string locale)
		{
			StringBuilder temp = new StringBuilder();

			string[] DocParameters = { "", "", "", "", "", "", "", "", "" };
			if (!ParseRevnum(doc_id, DocParameters))
			{
				//09-11-09
				//Bugfix: if topic name has hyphens in it, add version at existing place
				String[] tempBufferArray = doc_id.Split('-');

				// Example: "Arial65sp4-d0e17062.idml" splits to prefix "Arial"; the digits are
				// replaced by the version, or by "0" if none is given.
				String prefix = Regex.Split(tempBufferArray[0], @"\d+")[0];//Arial65sp4-d0e17062.idml - prefix: Arial (documentname) Topic: 65sp4
				temp.Append(prefix);
				if (version != "")
					temp.Append(version);
				else
					temp.Append("0");

				for (int i = 1; i < tempBufferArray.Length; i++)
				{
					temp.Append("-");
					temp.Append(tempBufferArray[i]);
				}
				doc_id = temp.ToString();
				temp.Clear();
				ParseRevnum(doc_id, DocParameters);
				//Bugfix Ends
			}
			//The url is made up of various components as parsed with the revnum
			//decMnuPartsObj[0] = doc_id
			//decMnuPartsObj[1] = version_build
			//decMnuPartsObj[2] = version_iteration
			//decMnuPartsObj[3] = product_version
			//decMnuPartsObj[4] = locale
			//decMnuPartsObj[5] = declination_language or 
			//decMnuPartsObj[7] = the name of the topic (or file).
			//Parts 6 and 8 stand alone -- they also should be appended later

			//This logic will make decisions that if the existing document id has
			//not parameters and a version is passed in, it will insert the verison in
			//the appropriate place

			temp.Append(DocParameters[0]);
			if (version != "")
			{
				DocParameters[1] = version;
				// A version passed in replaces the parsed iteration as well as the build.
				DocParameters[2] = "";
			}

			temp.Append(DocParameters[1]);

			if (DocParameters[2] != "")
			{
				temp.Append("-");
				temp.Append(DocParameters[2]);
			}

			if (DocParameters[3] != "")
			{
				temp.Append("-");
				temp.Append(DocParameters[3]);
			}



			if (DocParameters[4] != "")
			{
				temp.Append("-");
				temp.Append(DocParameters[4]);
			}

			if (locale != "")
			{
				temp.Append("-");
				temp.Append(locale);
			}
			else if (DocParameters[5] != "")
			{
				temp.Append("-");
				temp.Append(DocParameters[5]);
			}

			if (topic != "")
			{
				temp.Append(".");
				temp.Append(topic);
			}
			else if (DocParameters[7] != "")
			{
				temp.Append(".");
				temp.Append(DocParameters[7]);
			}

			if (active)
			{
				//This dedupes a url that got populated twice, once with an "_" exclude, 
				//and once with an active_ind symbol.
				foreach (string doc in Input)
				{
					// Only one entry in the list may end with "~"; if one already does, this one
					// gets no indicator at all.
					if (doc.Substring(doc.Length - 1, 1) == "~")
					{
						active = false;
					}
				}
				if (active)
				{
					temp.Append("~");
				}
			}
			else if (exclude)
			{
				temp.Append("_");
			}
			
			Input.Add(temp.ToString());
		}

		public string AltArray(List<string> Locales)
		{
			int count = 0;
			StringBuilder AltArray = new StringBuilder();

			foreach (string lang in Locales)
			{
				// Even positions become lower case and odd positions upper case, then all are
				// joined with no separator. Example: ["en","de"] gives "enDE".
				if (count++ % 2 == 0)
				{
					AltArray.Append(lang.ToLower());
				}
				else
				{
					AltArray.Append(lang.ToUpper());
				}

			}

			return AltArray.ToString();
		}

		/// <summary>
		/// Fills DocParameters (at least 9 slots) from the regex groups, skipping groups 3 and 9.
		/// Returns false with DocParameters unchanged when nothing matches. Throws on an empty
		/// input.
		/// </summary>
		public bool ParseRevnum(string input, string[] DocParameters)
		{
			if (input.Substring(input.Length - 1, 1) != "_" && input.Substring(input.Length - 1, 1) != "~" && input.IndexOf(".") == -1)
			{
				// Without a "." the file-name group cannot match, so ".-" is added to give it a
				// placeholder.
				input = input + ".-";
			}

			List<string> matched_values = new List<string>();
			Match match = Regex.Match(input, revnum_pattern);

			if (match.Success)
			{
				for (int i = 0; i < match.Groups.Count; i++)
				{
					matched_values.Add(match.Groups[i].ToString());
				}
			}

			int count = matched_values.Count();
			if (count == 0)
			{
				return false;
			}

			int slot = 0;

			string value = "";
			string version_iteration_extra = "";

			for (int i = 0; i < count && slot < 9; i++)
			{
				switch (i)
				{
					case 3:
						continue; // matched_values[3] contains a grouping
					case 8:
						continue; // matched values[8] contains "." + filename group
					default:
						break;
				}

				// Reads group i+1, so slot order follows group order with groups 3 and 9 skipped.
				value = matched_values[i + 1];

				version_iteration_extra = matched_values[3];

				if (i == 1 && version_iteration_extra != "")
				{
					// Removes the captured suffix (group 3) from the version build.
					DocParameters[slot++] = value.Substring(0, value.Length - version_iteration_extra.Length);
				}
				//This logic is here because of the instability of the "+?" method of detecting the product
				//version. It strips out the 3sp3.-en, and .en (mixed-mode) into seperate declination_language
				// and declination_product. If we want to add more precision, we can do so here.
				else if (value != "" && (value.Substring(0, 1) == "-"))
				{
					// Strips the leading "-" that each optional group captures.
					DocParameters[slot++] = value.Substring(1, (value.Length - 1));
				}
				else
				{
					DocParameters[slot++] = value;
				}
			}

			//A trailing "_" on the file name is moved into the indicator slot.
			if (DocParameters[7] != "" && DocParameters[8] == "" && DocParameters[7].Substring(DocParameters[7].Length - 1, 1) == "_")
			{
				DocParameters[8] = "_";
				DocParameters[7] = DocParameters[7].Substring(0, (DocParameters[7].Length - 1));
			}

			return true;
		}
	}
}
