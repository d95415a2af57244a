/*
 * Holds the settings of the classification function: which of the DSE, ACT and NLP methods to use,
 * the configured classes with their display names, and the percentage thresholds that
 * SimplifyActResult and SimplifyNlpResult divide by 100. Init sets defaults that CheckParameters
 * accepts only if at least one method is turned on.
 */
namespace Bob
{
   using System;
   using System.Xml.Serialization;
   using ProjectBaseIEE;
   using DalmeVia.Common;

   public class ClassificationParams : BobParams
   {
      public bool UseDSE { get; set; }

      public bool UseACT
      {
         get;
         set;
      } = true;

      public bool UseNLP { get; set; }

      public string PreSetDseFileName { get; set; }

      public string[] DseFiles { get; set; }

      public string[] Classes { get; set; }

      public string[] ClassesDisplay { get; set; }

      /// <summary>
      /// Percent values: the top confidence must reach the threshold, and it must lead the
      /// runner-up by at least the distance.
      /// </summary>
      public int ActThreshold
      {
         get;
         set;
      } = 50;

      public int ActDistanceTo2nd
      {
         get;
         set;
      } = 15;

      public int NlpThreshold
      {
         get;
         set;
      } = 60;

      public int NlpDistanceTo2nd
      {
         get;
         set;
      } = 35;

      public ClassificationParams() { Init(); }

      /// <summary>
      /// Id and Name are set again after Init because Init overwrites the values passed to the base
      /// constructor.
      /// </summary>
      public ClassificationParams(string name, string id) : base(name, id) { Init(); this.Id = id; this.Name = name; }

      public bool UseClassifier => this.UseACT || this.UseNLP;

      /// <summary>
      /// Classes starts as a single empty string, so Classes[0] exists as the fallback class and
      /// the empty-list check in CheckParameters passes by default.
      /// </summary>
      protected virtual void Init()
      {
         this.Id = typeof(ClassificationFunction).FullName;
         this.Name = "Classification";
         this.DseFiles = new string[] { };
         this.Classes = new[] { "" };
         this.ClassesDisplay = new[] { "" };
         this.UsedPages = new ProjectBaseIEE.UsedPages(3, 0, false);
      }


      public override void CheckParameters()
      {
         if (!this.UseDSE && !this.UseClassifier)
         {
            throw new Exception("Please select a classification method");
         }
         if (this.Classes.Length == 0)
         {
            throw new Exception("Please define at least one class");
         }
      }
   }
}
