/*
 * Builds the HTML for an info line that reports the current candidate's result and, once the
 * browser has loaded it, wires a sample link to open that candidate's sample. DocumentText fills
 * the base template's markers from Image, Text, BandColor and Info. It also stamps a fresh GUID
 * into the text, so OnDocumentCompleted can tell whether the loaded page is the latest one built.
 * If it is not, Refresh is called instead of attaching handlers. Otherwise a click on the element
 * with id "showsample" fires Sample.Open with the session and the candidate's SampleDocumentId.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DrabeTix.ArtClient.Events;
using DrabeTix.ArtClient.Properties;

namespace DrabeTix.ArtClient.Adapters.InfoLineAdapter
{
	public class ArtResult : InfoAdapter
	{
		/// <summary>
		/// GUID written into the most recent DocumentText as an HTML comment and compared with the
		/// loaded page in OnDocumentCompleted.
		/// </summary>
		private Guid nextGuid;

		/// <summary>
		/// Falls back to white when there is no candidate; Color.Name gives a name such as "White",
		/// or a hex ARGB string for a colour without a name.
		/// </summary>
		private string BandColor
		{
			get
			{
				Color color = Color.White;
				if (CurrentCandidate != null)
				{
					color = CurrentCandidate.StateColor;
				}

				return color.Name;
			}
		}

		/// <summary>
		/// Needs both a candidate position and page info; if either is empty only a single
		/// &amp;nbsp; is returned.
		/// </summary>
		private string Info
		{
			get
			{
				string text = CandidatePosInfo;
				if (string.IsNullOrEmpty(text))
				{
					return "&nbsp;";
				}

				string pageInfo = GetPageInfo();
				if (string.IsNullOrEmpty(pageInfo))
				{
					return "&nbsp;";
				}

				return $"<img src='{GetImagePath("candidate.png")}' title='{$"{Properties.Resources.Candidate} {text}"}' style='vertical-align:middle;'>&nbsp;{text} | <img src='{GetImagePath("page.png")}' title='{$"{Properties.Resources.Page} {pageInfo}"}' style='vertical-align:middle;'>&nbsp;{pageInfo}";
			}
		}

		/// <summary>
		/// The icon choice follows the same four cases as Text and must change together with it:
		/// sample with ConfidenceOk, sample without it, no sample but valid Proxy and ArtResult,
		/// and everything else, including a missing DocumentDataSource, which shows the error icon.
		/// </summary>
		private string Image
		{
			get
			{
				CandidateBindingViewProxy currentCandidate = CurrentCandidate;
				if (currentCandidate == null)
				{
					return "<span width='100%'>&nbsp;</span>";
				}

				StringBuilder stringBuilder = new StringBuilder();
				string format = "<img src='{0}'>";
				string text = string.Empty;
				if (DocumentDataSource != null)
				{
					if (currentCandidate.SampleDocumentId > 0 && currentCandidate.ConfidenceOk)
					{
						text = "checked.png";
					}
					else if (currentCandidate.SampleDocumentId > 0 && !currentCandidate.ConfidenceOk)
					{
						text = "warning.png";
					}
					else if (currentCandidate.Proxy.IsValid && currentCandidate.SampleDocumentId <= 0 && currentCandidate.ArtResult != null && currentCandidate.ArtResult.IsValid)
					{
						text = "warning.png";
					}
					else
					{
						text = "error_infoline.png";
					}
				}
				else
				{
					text = "error_infoline.png";
				}

				if (!string.IsNullOrEmpty(text))
				{
					stringBuilder.AppendFormat(format, GetImagePath(text));
				}

				return stringBuilder.ToString();
			}
		}

		private string Text
		{
			get
			{
				CandidateBindingViewProxy currentCandidate = CurrentCandidate;
				if (currentCandidate == null)
				{
					return "<span width='100%'>&nbsp;</span>";
				}

				StringBuilder stringBuilder = new StringBuilder();
				if (DocumentDataSource != null)
				{
					if (currentCandidate.SampleDocumentId > 0 && currentCandidate.ConfidenceOk)
					{
						stringBuilder.Append(Properties.Resources.TextArtResultSampleOK);
					}
					else if (currentCandidate.SampleDocumentId > 0 && !currentCandidate.ConfidenceOk)
					{
						stringBuilder.Append(Properties.Resources.TextArtResultSampleNotOK);
					}
					else if (currentCandidate.Proxy.IsValid && currentCandidate.SampleDocumentId <= 0 && currentCandidate.ArtResult != null && currentCandidate.ArtResult.IsValid)
					{
						stringBuilder.AppendFormat(Properties.Resources.TextArtResultNoSample);
					}
					else
					{
						stringBuilder.Append(Error);
					}
				}
				else
				{
					stringBuilder.Append(Error);
				}

				// The details text is appended only after a status message, so an empty status
				// resource leaves the whole text empty.
				if (stringBuilder.Length > 0)
				{
					stringBuilder.AppendFormat("&nbsp;&nbsp;{0}", Properties.Resources.ShowDetails);
				}

				return stringBuilder.ToString();
			}
		}

		private string CandidatePosInfo
		{
			get
			{
				if (CurrentCandidate == null)
				{
					return string.Empty;
				}

				// Binding positions are zero-based, so position 0 of 3 candidates shows "1/3".
				return $"{CandidateDataSource.CandidateBindingSource.Position + 1}/{CandidateDataSource.CandidateBindingSource.Count}";
			}
		}

		private string Error
		{
			get
			{
				return Properties.Resources.TextArtResultError;
			}
		}

		protected override string DocumentText
		{
			get
			{
				string stringTemplate = InfoAdapter.TemplateDocument;
				// A new GUID is drawn on every read and must be set before Text embeds it; reading
				// DocumentText twice makes a page built from the first read fail the check in
				// OnDocumentCompleted.
				nextGuid = Guid.NewGuid();
				stringTemplate = stringTemplate.Replace(InfoAdapter.ImageMarker, Image);
				stringTemplate = stringTemplate.Replace(InfoAdapter.TextMarker, string.Format("<!-- {0} -->{1}", nextGuid.ToString(), Text));
				stringTemplate = stringTemplate.Replace(InfoAdapter.BandColorMarker, BandColor);
				stringTemplate = stringTemplate.Replace(InfoAdapter.InfoMarker, Info);
				return stringTemplate;
			}
		}

		public ArtResult(WebBrowser webBrowser, ContextMenuEntries menuEntries)
			: base(webBrowser, menuEntries)
		{
		}

		protected override void OnDocumentCompleted()
		{
			base.OnDocumentCompleted();
			// A loaded page without the latest GUID came from an older read, so the line is
			// rebuilt and no click handler is attached to that page.
			if (!base.WebBrowser.DocumentText.Contains(nextGuid.ToString()))
			{
				Refresh();
				return;
			}

			// Without an element of this id in the loaded page no handler is attached.
			HtmlElement elementById = base.WebBrowser.Document.GetElementById("showsample");
			if (elementById != null)
			{
				elementById.AttachEventHandler("onclick", OnShowSample);
			}
		}

		private void OnShowSample(object sender, EventArgs args)
		{
			if (CurrentCandidate != null)
			{
				Events.Sample.Open.Fire(new SampleDataEventArgs(CandidateDataSource.Session, CurrentCandidate.SampleDocumentId));
			}
		}
	}
}
