/*
 * Splits a Swiss payment-slip coding line, taken from the wrapped field's value, into amount/type,
 * reference and participant-number sub-fields, and flags each one Ok, Warning or Absent by
 * checking its check digits. The constructors call fillSubFields, which tries a long layout
 * (9-digit participant) and, if that fails, a short layout (15-digit reference, 5-digit
 * participant). The TnNr_5_stellig flag records which layout matched, and it changes the currency
 * choice and the export formatting. The results can be written nested under one element, or flat
 * through the "ExportSAP" schema.
 */
using System;
using DrabeTix.Data.Xml;
using System.Text.RegularExpressions;

namespace InvoiceCENTER.Data
{
    public class IcESR : IcFld
    {
        /// <summary>
        /// Each sub-field is made by cloning this field and is then given its own string and state
        /// in fillSubFields.
        /// </summary>
        private IcFld Betrag;
        private IcFld RefNr;
        private IcFld TnNr;
        private IcFld P1;
        private IcFld P2;
        private IcFld P3;
        private IcFld Währung;

        /// <summary>
        /// True only when the short layout matched; saveExportData and the currency choice read it
        /// later, so it must be set before those run.
        /// </summary>
        private bool TnNr_5_stellig = false;

        public IcESR(DrabeTix.Data.Xml.Field field) : base(field) 
        {
            fillSubFields();
        }
        public IcESR(DrabeTix.Data.Xml.Field field, string Xpath) : base(field, Xpath) 
        {
            fillSubFields();
        }

        private void fillSubFields()
        {
            this.TnNr_5_stellig = false;

            Betrag = this.Clone();
            RefNr = this.Clone();
            TnNr = this.Clone();
            P1 = this.Clone();
            P2 = this.Clone();
            P3 = this.Clone();
            Währung = this.Clone();

            // Everything except Währung starts as Warning, so a line that matches neither pattern
            // leaves every part flagged; Währung gets its state further down.
            Betrag.State = DrabeTix.Data.Xml.DataState.Warning;
            RefNr.State = DrabeTix.Data.Xml.DataState.Warning;
            TnNr.State = DrabeTix.Data.Xml.DataState.Warning;
            P1.State = DrabeTix.Data.Xml.DataState.Warning;
            P2.State = DrabeTix.Data.Xml.DataState.Warning;
            P3.State = DrabeTix.Data.Xml.DataState.Warning;
            this.field.State = DrabeTix.Data.Xml.DataState.Warning;
                        
            //<320171000001571>400001119100750440032>

            //Ausgelesen wird ein sogenannter Einzahlungsschein, nachfolgend wird der Inhalt zerlegt und auf Richtigkeit überprüft.
            //Der Einzahlungsschein wird für den Zahlungsverkehr bei Schweizer Banken verwendet.
            //Der Referenzaufbau ist: <Betrag>PostrechnungsNr/Refernzzeile>Kundennummer>"

            Regex MultiLineRegex = new Regex(@"(?<ArtBtr>((042|319))|((01|21)\d{11}))\>(?<Ref>\d{16}|\d{27})\+\ ?(?<Kd>\d{9})\>", RegexOptions.IgnoreCase); //das ist nicht schön;-(    
            string[] names = MultiLineRegex.GetGroupNames();
            // The first pattern takes a type code (042, 319, or 01/21 plus 11 digits), then '>', a
            // 16- or 27-digit reference, '+', an optional space, a 9-digit participant number and
            // '>'.
            Match r = MultiLineRegex.Match(this.String);
                                    
            if (r.Success)
            {
                TnNr_5_stellig = false;

                //eingelesene Daten zuweisen
                Betrag.String = r.Groups["ArtBtr"].Value;
                RefNr.String = r.Groups["Ref"].Value;
                TnNr.String = r.Groups["Kd"].Value;


                //CheckDigits Prüfen
                RefNr.State = this.checkModulo10((string)RefNr) ? DrabeTix.Data.Xml.DataState.Ok : DrabeTix.Data.Xml.DataState.Warning;
                Betrag.State = this.checkModulo10((string)Betrag) ? DrabeTix.Data.Xml.DataState.Ok : DrabeTix.Data.Xml.DataState.Warning;
                TnNr.State = this.checkModulo10((string)TnNr) ? DrabeTix.Data.Xml.DataState.Ok : DrabeTix.Data.Xml.DataState.Warning;

                //Prüfziffern herausfiltern
                string Btr = (string)Betrag;
                // The last character is the check digit just verified, so P1 copies Betrag's
                // state; P2 and P3 follow the same pattern.
                P1.String = Btr[Btr.Length - 1].ToString();
                P1.State = Betrag.State;

                string Ref = (string)RefNr;
                P2.String = Ref[Ref.Length - 1].ToString();
                P2.State = RefNr.State;

                string Tn = (string)TnNr;
                P3.String = Tn[Tn.Length - 1].ToString();
                P3.State = TnNr.State;
                
                this.field.State = DrabeTix.Data.Xml.DataState.Ok;

                // Codes 042 and 319 carry no amount, so the amount is cleared and marked Absent
                // while its check number counts as Ok.
                if(System.Text.RegularExpressions.Regex.IsMatch(Betrag.String,"^(042|319)"))
                {
                    Betrag.String = "";
                    Betrag.State = DataState.Absent;
                    P1.String = "";
                    P1.State = DataState.Ok;
                }

            }

            //das Muster ist nicht eindeutig, weil 319 zdem 042 entspricht und die Folgende Trennzeile alternativ sein kann
            //sein kann. Es wird jedoch vorausgesetzt, dass 042 und 319 Betragsfrei verwendet wird.    
            if (!r.Success)
            {
                //Der Fall könnte auch sein, dass es sich um einen Andern eizahlungsschein handelt:
                Regex MultiLineRegexAlternativ = new Regex(@"(\<(?<ArtBtr>\d{4}((01|21)\d{9}))\>\ ?)?(?<Ref>\d{15})\+\ ?(?<Kd>\d{5})\>", RegexOptions.IgnoreCase); //das ist nicht schön;-(    
                names = MultiLineRegexAlternativ.GetGroupNames();
                r = MultiLineRegexAlternativ.Match(this.String);

                if (r.Success)
                {
                    TnNr_5_stellig = true;

                    //eingelesene Daten zuweisen
                    Betrag.String = r.Groups["ArtBtr"].Value; ;
                    RefNr.String = r.Groups["Ref"].Value;
                    TnNr.String = r.Groups["Kd"].Value;

                    //RefNr und TnNr haben noch keinen Prüfsummenblock, also generieren wir einen:
                    string Concat = (string)Betrag + RefNr.String + (string)TnNr;

                    //CheckDigits Prüfen
                    Betrag.State = this.checkModulo11(Concat) ? DrabeTix.Data.Xml.DataState.Ok : DrabeTix.Data.Xml.DataState.Warning;
                    TnNr.State = this.checkModulo10((string)TnNr) ? DrabeTix.Data.Xml.DataState.Ok : DrabeTix.Data.Xml.DataState.Warning;

                    if ((string)Betrag != "")
                    {
                        RefNr.State = this.checkModulo11(Concat) ? DrabeTix.Data.Xml.DataState.Ok : DrabeTix.Data.Xml.DataState.Warning;

                        //Prüfziffern herausfiltern
                        string Btr = (string)Betrag;
                        // The first two digits are the check number, and cutting off four
                        // characters leaves the 11-digit block that starts with 01 or 21.
                        P1.String = Btr.Substring(0, 2);
                        P1.State = Betrag.State;
                        Betrag.String = Betrag.String.Substring(4);

                    }
                    else
                    {
                        RefNr.State = DrabeTix.Data.Xml.DataState.Ok;
                        Betrag.State = DrabeTix.Data.Xml.DataState.Absent;
                        P1.String = "";
                        P1.State = DrabeTix.Data.Xml.DataState.Absent;
                    }

                    //keine Prüfziffern 42 ;-( und 52 ;-(
                    P2.String = "";
                    P2.State = DrabeTix.Data.Xml.DataState.Absent;
                    
                    string Tn = (string)TnNr;
                    P3.String = Tn[Tn.Length - 1].ToString();
                    P3.State = TnNr.State;

                    this.field.State = DrabeTix.Data.Xml.DataState.Ok;
                }
            }

            // The currency stays empty with a Warning when neither pattern matched or the amount
            // failed its check.
            Währung.String = "";
            Währung.State = DrabeTix.Data.Xml.DataState.Warning;


            if(Betrag.State == DrabeTix.Data.Xml.DataState.Ok || Betrag.State == DrabeTix.Data.Xml.DataState.Absent)
            {
                if (this.field.Value.Length > 0)
                {
                    // The first character of the type code picks the currency: '2' or '3' gives
                    // EUR, anything else (or no type code) CHF.
                    string Art = r.Groups["ArtBtr"].Value;
                    // In the short layout the type code sits after four leading digits, so those
                    // digits are skipped. For example, 319 and 21… give EUR, while 042 and 01…
                    // give CHF.
                    if (TnNr_5_stellig && Art.Length > 4)
                    {
                        Art = Art.Substring(4);
                    }
                    switch(Art.Length > 0 ? Art[0] : ' ')
                    {
                        case '2':
                        case '3':
                            Währung.String = "EUR";
                            break;
                        default:
                            Währung.String = "CHF";
                            break;
                    }

                    Währung.State = DrabeTix.Data.Xml.DataState.Ok;
                }
            }
        }

        #region Attributs
        
        /// <summary>
        /// Hides the base State, so it applies only through an IcESR reference. Each read rewrites
        /// field.State from allOk over the amount, reference and participant sub-fields.
        /// </summary>
        public new DrabeTix.Data.Xml.DataState State
        {
            get
            {
                this.field.State = allOk(Betrag, RefNr, TnNr) ? DrabeTix.Data.Xml.DataState.Ok : DrabeTix.Data.Xml.DataState.Warning;
                
                return this.field.State;
            }
        }

        /// <summary>
        /// Returns the raw coding line, which fillSubFields matches against.
        /// </summary>
        public new string String
        {
            get { return this.field.Value; }
        }
        public string BetragString
        {
            get { return Betrag.String; }
        }
        public string RefNrString
        {
            get { return RefNr.String; }
        }
        public string TnNrString
        {
            get { return TnNr.String; }
        }
        public IcFld BetragFld
        {
            get { return Betrag; }
        }
        public IcFld WährungFld
        {
            get { return Währung; }
        }

        #endregion

        #region saveData

        /// <summary>
        /// The base call has to run first, because the sub-fields are written under the child
        /// element it stores at Root.Fields[Name]. The currency and check-digit fields are not
        /// written here.
        /// </summary>
        public override void saveData(Field Root, string Name)
        {
            base.saveData(Root, Name);

            Field EcrRoot = (Field)Root.Fields[Name];
            Betrag.saveData(EcrRoot, "Amount");
            RefNr.saveData(EcrRoot, "Reference");
            TnNr.saveData(EcrRoot, "Participant");
        }
        /// <summary>
        /// Any Schema other than "ExportSAP" writes nothing.
        /// </summary>
        public void saveData(Field Root, string Name, string Schema)
        {
            if (Schema == "ExportSAP")
            {
                saveExportData(Root);
            }
        }

        /// <summary>
        /// Writes flat, separately named values directly under Root instead of nesting them.
        /// </summary>
        private void saveExportData(Field Root)
        {
            base.saveData(Root, "ESR_Number");

            IcFld tmp = Betrag.Clone();
            if (TnNr_5_stellig == false)
            {
                // Drops the two-digit code, leading zeros and the trailing check digit, and puts a
                // point before the last two digits. For example, "0100000012505" becomes "12.50".
                // An empty amount stays empty.
                tmp.String = System.Text.RegularExpressions.Regex.Replace(Betrag.String, @"(\d{2})(0*)(\d*)(\d{2})(\d)", "$3.$4");
            }
            else
            {
                // The short-layout amount has no trailing check digit, so "01000001250" becomes
                // "12.50".
                tmp.String = System.Text.RegularExpressions.Regex.Replace(Betrag.String, @"(\d{2})(0*)(\d*)(\d{2})", "$3.$4");
            }
            tmp.saveData(Root, "ESR_Amount");

            RefNr.saveData(Root, "ESRReferenceNumber");

            TnNr.saveData(Root, "PCAccountNumber");

            //NR0045741 > 045741-4-5
            tmp = TnNr.Clone();
            if (TnNr_5_stellig == false)
            {
                // Inserts dashes around the middle digits and drops its leading zeros, so
                // "010123456" becomes "01-12345-6". A 5-digit participant number is written
                // unchanged.
                tmp.String = System.Text.RegularExpressions.Regex.Replace(TnNr.String, @"(\d{2})(0*)(\d*)(\d)", "$1-$3-$4");
            }
            tmp.saveData(Root, "ESR_ParticipantNumber");

            P1.saveData(Root, "ESR_CheckNumber");
        }

        #endregion

        #region modulo check

        /// <summary>
        /// Recomputes the digit from everything except the last character and compares it with that
        /// character. The input must be at least one character long and all digits.
        /// </summary>
        private bool checkModulo10(string NumberCheckdigit)
        {
            string cdgt = modulo10(NumberCheckdigit.Substring(0, NumberCheckdigit.Length - 1));
            return NumberCheckdigit.EndsWith(cdgt);
        }
        /// <summary>
        /// Berechnet Prüfummenblock nach Modulo 10 mit rekursiver Tabelle.
        /// <see cref="http://www.mikrocontroller.net/articles/Pr%C3%BCfsumme#Modulo10_.282.2.C3.9710.2C_19.2C_52.2C_103_bzw._256.29"/>
        /// Bsp: Modulo(4444007007712080134, 10)   ->  4
        /// </summary>
        /// <param name="Number"></param>
        /// <returns></returns>
        private string modulo10(string Number)
        {
            // Recursive carry table: each step indexes it with (carry + digit) mod 10. The final
            // digit is the complement of the carry, so a carry of 0 gives 0.
            int[] recSum = { 0, 9, 4, 6, 8, 2, 7, 1, 3, 5 };
            int sum = 0;
            for (int i = 0; i < Number.Length; i++)
            {
                sum = recSum[(sum + int.Parse(Number[i].ToString())) % 10];
            }
            return ((10 - sum) % 10).ToString();
        }

        /// <summary>
        /// The input needs at least two leading characters, which are parsed as an integer and
        /// compared with the modulo-11 result of the remaining digits, so "06123" passes.
        /// </summary>
        private bool checkModulo11(string NumberCheckdigit)
        {
            //Check- steht ganz Links
            int cdgt = modulo11(NumberCheckdigit.Substring(2, NumberCheckdigit.Length - 2));  //Prüfziffer überspringen
            return (int.Parse(NumberCheckdigit.Substring(0, 2)) == cdgt);
        }

        /// <summary>
        /// Berechnet Prüfummenblock nach Modulo 11 .
        /// Gesamte Eingabe wird mit Faktoren gewichtet 2-7.
        /// Danach Summe 11 - Summe Modulo 11. 
        /// Erhaltene Zahl wird hier für Faktoren gewichtet und 0 für alle größer 9
        /// Bsp: Modulo(21 0000 02814 39, 11)   ->  4
        /// </summary>
        /// <param name="Number"></param>
        /// <returns></returns>
        private int modulo11(string Number)
        {
            // Weights cycle 2 to 7 starting from the rightmost digit. For "123": 3·2 + 2·3 + 1·4 =
            // 16, 16 mod 11 = 5, 11 − 5 = 6.
            int[] faktors = { 2, 3, 4, 5, 6, 7 };
            int sum = 0;
            int temp;
            int num = Number.Length;
            int i = 0;
            while (num > 0)
            {
                sum += int.Parse(Number[num - 1].ToString()) * faktors[i % faktors.Length];
                num -= 1;
                i += 1;
            }
            // A remainder of 0 would give 11 and is mapped to 0, so results lie between 0 and 10.
            temp = 11 - (sum % 11);
            if (temp == 11)
            {
                temp = 0;
            }
            return temp;
        }

        #endregion

    }
}
