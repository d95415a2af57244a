using System;
using Infragistics.Win.UltraWinDock;

namespace DrabeTix.Ide
{
   /// <summary>
   /// Specific Ide Settings.
   /// </summary>
   public class IdeSettings
   {
      /// <summary>
      /// The windows state
      /// </summary>
      private System.Windows.Forms.FormWindowState windowState;
      /// <summary>
      /// The topmost position 
      /// </summary>
      private int windowTop;
      /// <summary>
      /// The leftmost position.
      /// </summary>
      private int windowLeft;

      /// <summary>
      /// Window height.
      /// </summary>
      private int windowHeight = 485;
      /// <summary>
      /// Window width
      /// </summary>
      private int windowWidth = 600;

      /// <summary>
      /// The name of the last activated layout
      /// </summary>
      private string lastUsedLayout = "Default";

      /// <summary>
      /// List (#-seperated) with the layout names.
      /// </summary>
      private string layoutsNames = String.Empty;
      /// <summary>
      /// List (#-seperated) with the layout sizes.
      /// </summary>
      private string layoutsSizes = String.Empty;

      /// <summary>
      /// If filled the layout will be saved to there.
      /// </summary>
      private string userLayoutDirectory = String.Empty;

      /// <summary>
      /// The field initializers bypass the clamping setters, so a new instance starts at 600 x 485
      /// at position (0, 0).
      /// </summary>
      public IdeSettings()
      {
      }

      /// <summary>
      /// The windows state (minimized, maximized,normal).
      /// </summary>
      public System.Windows.Forms.FormWindowState WindowState
      {
         get { return windowState; }
         set { windowState = value; }
      }

      /// <summary>
      /// The topmost position of the mainform.
      /// </summary>
      public int WindowTop
      {
         get { return windowTop; }
         set 
         {
            // Negative coordinates are clamped to 0. For example, -8 becomes 0.
            if( value < 0 )
            {
               windowTop = 0;
            }
            else
            {
               windowTop = value;
            }
         }
      }
      /// <summary>
      /// The leftmost position of the mainform.
      /// </summary>
      public int WindowLeft
      {
         get { return windowLeft; }
         set 
         {
            if( value < 0 )
            {
               windowLeft = 0;
            }
            else
            {
               windowLeft = value;
            }
         }
      }
      /// <summary>
      /// The desired height of the mainform.
      /// </summary>
      public int WindowHeight
      {
         get { return windowHeight; }
         set 
         {
            // Heights under 100 fall back to 450, not to the field default of 485. So 99 becomes
            // 450, while 100 is kept.
            if( value < 100 )
            {
               windowHeight = 450;
            }
            else
            {
               windowHeight = value;
            }
         }
      }

      /// <summary>
      /// The desired width of the mainform.
      /// </summary>
      public int WindowWidth
      {
         get { return windowWidth; }
         set 
         {
            // Widths under 100 fall back to 550, not to the field default of 600.
            if( value < 100 )
            {
               windowWidth = 550;
            }
            else
            {
               windowWidth = value;
            }
         }
      }
		
      /// <summary>
      /// If filled the layout will be saved under this directory.
      /// </summary>
      public string UserLayoutDirectory
      {
         get { return userLayoutDirectory; }
         set { userLayoutDirectory = value;}
      }

      /// <summary>
      /// The last used layout.
      /// </summary>
      public string LastUsedLayout
      {
         get { return lastUsedLayout;  }
         set { lastUsedLayout = value; }
      }

      /// <summary>
      /// The layout names which are saved in this settings.
      /// </summary>
      public string LayoutsNames
      {
         // Stored as given. Nothing here checks that the names and sizes lists have the same
         // number of '#'-separated entries.
         get { return layoutsNames;  }
         set { layoutsNames = value; }
      }

      /// <summary>
      /// The layout sizes which are saved in this settings.
      /// </summary>
      public string LayoutsSizes
      {
         get { return layoutsSizes;  }
         set { layoutsSizes = value; }
      }
   }
}
