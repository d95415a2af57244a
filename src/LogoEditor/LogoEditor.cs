using CGKIMAGINGLib;                //import image processing routines

namespace LogoEditor
{
   //This class is just a wrapper to have a single interface accessible from the host application
   //instead of having a bunch of forms

   public class LogoEditor
   {
      //property wrappers to LogoGlobal globals
      public string LogoDirectory
      {
         get
         {
            return LogoGlobal.g_LogoDirectory;
         }
         set
         {
            LogoGlobal.g_LogoDirectory = value;
         }
      }
      public int MinConfidence 
      {
         get 
         {
            return LogoGlobal.g_MinConfidence;
         }
         set 
         {
            LogoGlobal.g_MinConfidence = value;
         }
      }


      public int RotTolerance
      {
         get 
         {
            return LogoGlobal.g_RotTolerance;
	      }
         set 
         {
            LogoGlobal.g_RotTolerance = value;
         }
      }

      public int SetupImage
      {
         set
         {
            try
            {
               SetupImageImpl = value;
            }
            catch (System.Exception E)
            {
               // Rethrowing the caught object resets its stack trace, so the caller sees this
               // setter as the origin rather than the failure inside the image class.
               throw E;     //let the caller handle this error
            }
         }
      }

      private int SetupImageImpl
      {
         set
         {
            //create the transfer image and load it from memory block
            LogoGlobal.g_SetupImage = new CgkImageClass();
            // The int is handed over as a library handle to an image that already exists; every
            // assignment replaces the shared setup image with a fresh instance.
            LogoGlobal.g_SetupImage.ImgLibHandle = value;
         }
      }

     // wrapper functions
      public void ShowLogoEditor() 
      {
         System.Windows.Forms.Application.EnableVisualStyles();
		 // The visual styles call must come before any form or control is created, or the forms
		 // keep the classic look.
		 System.Windows.Forms.Application.DoEvents();

         //[I31122010.67] create the FormLogoEditor
		 FormLogoEditor frmLogoEditor = new FormLogoEditor();

         //[I27082010] we want the user to browse for the logodirectory at this time
         if (frmLogoEditor.OpenDirectory())
         {
            //ok => launch the form as dialog
            frmLogoEditor.ShowDialog();

            //[I31122010.67] if the user doesn't click the exit button, we must dispose the form explicitly
            frmLogoEditor.Dispose();
         }
      }

      public LogoEditor()
      {
          // Every instance runs this initialisation, and the properties above read and write
          // shared globals, so all editor instances share one logo configuration.
          LogoGlobal.InitDiim();
      }
   }
}
