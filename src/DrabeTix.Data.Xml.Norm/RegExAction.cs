using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace DrabeTix.Data.Xml.Norm
{
    /// <summary>
    /// Matches Pattern in the value; the match, written out by Replace ("$0", "$1"...), is the
    /// result. No match fails with the input.
    /// </summary>
    [NormActionDescriptor("DrabeTix.Data.Xml.Norm.Design.NormRegExDescriptor,DrabeTix.Data.Xml.Norm.Design")]
    public class RegExAction : NormAction
    {
        private string pattern = "";
        private string replace = "$0";

        public RegExAction()
        {
        }

        public RegExAction(NormalizationBase norm, string name)
            : base(norm, name)
        {
        }

        [XmlAttribute]
        public string Pattern { get { return pattern; } set { if (pattern != value) { pattern = value; OnPropertyChanged("Pattern"); } } }

        [XmlAttribute]
        public string Replace { get { return replace; } set { if (replace != value) { replace = value; OnPropertyChanged("Replace"); } } }

        public override NormResult Normalize(string value)
        {
            Match match = Regex.Match(value, pattern);
            if (!match.Success)
                return CheckErrorMessage(new NormResult(value, ErrorMessage));
            return new NormResult(match.Result(replace));
        }

        public override object Clone()
        {
            RegExAction clone = (RegExAction)base.Clone();
            clone.Pattern = pattern;
            clone.Replace = replace;
            return clone;
        }
    }
}
