/*
 * Splits the screen into one to four viewports, each paired with a Camera2D, for split-screen
 * drawing. Initialize must run first: it records the device viewport as Standard, makes it current
 * and cuts it once into cached half and quarter viewports. SetNumberOfViewports then picks among
 * those cached shapes, refills ActiveViewports and gives each camera its viewport. Setting
 * CurrentViewportCam stores the pair and applies its view to the graphics device, which is how
 * drawing switches between screens.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;

namespace IxmeRio
{
   public static class ViewportManager
   {
      /// <summary>
      /// The full-screen pair built from the device viewport in Initialize; every split shape is
      /// cut from its View.
      /// </summary>
      public static ViewportCam Standard;
      private static ViewportCam currentViewportCam;
      public static List<ViewportCam> ActiveViewports = new List<ViewportCam>();
      private static GraphicsDevice Graphics;

      /// <summary>
      /// Cached by Initialize so SetNumberOfViewports only picks and assigns them; halving uses
      /// integer division, so an odd width or height loses one pixel.
      /// </summary>
      private static Viewport wpHalfLeft;
      private static Viewport wpHalfRight;
      private static Viewport wpQuarterTopLeft;
      private static Viewport wpQuarterTopRight;
      private static Viewport wpQuarterBottomLeft;
      private static Viewport wpQuarterBottomRight;

      public static ViewportCam CurrentViewportCam
      {
         get { return currentViewportCam; }
         set
         {
            // Assigning also sets the graphics device viewport, so the stored pair and the area
            // being drawn to stay matched.
            currentViewportCam = value;
            IxmeRio.graphics.GraphicsDevice.Viewport = currentViewportCam.View;
         }
      }

      /// <summary>
      /// Preps the default viewport for use with this class
      /// </summary>
      /// <param name="graphics">Graphics device from which to fetch the default viewport</param>
      public static void Initialize(GraphicsDevice graphics, Camera2D standardCam)
      {
         Graphics = graphics;
         Standard = new ViewportCam(Graphics.Viewport, standardCam);

         // The standard camera gets the full view so its own viewport matches the one now set on
         // the device.
         standardCam.viewport = Standard.View;
         CurrentViewportCam = Standard;

         wpHalfLeft = Standard.View;
         wpHalfLeft.Width = wpHalfLeft.Width / 2;

         wpHalfRight = Standard.View;
         wpHalfRight.Width = wpHalfRight.Width / 2;
         // The right half starts where the left half ends; on a width of 1280, X is 640 and the
         // width is 640.
         wpHalfRight.X = wpHalfLeft.Width;

         wpQuarterTopLeft = Standard.View;
         wpQuarterTopLeft.Width = wpQuarterTopLeft.Width / 2;
         wpQuarterTopLeft.Height = wpQuarterTopLeft.Height / 2;

         wpQuarterTopRight = Standard.View;
         wpQuarterTopRight.Width = wpQuarterTopRight.Width / 2;
         wpQuarterTopRight.Height = wpQuarterTopRight.Height / 2;
         wpQuarterTopRight.X = wpQuarterTopLeft.Width;

         wpQuarterBottomLeft = Standard.View;
         wpQuarterBottomLeft.Width = wpQuarterBottomLeft.Width / 2;
         wpQuarterBottomLeft.Height = wpQuarterBottomLeft.Height / 2;
         wpQuarterBottomLeft.Y = wpQuarterTopLeft.Height;

         // On 1280x720 each quarter is 640x360, and the bottom-right one starts at (640, 360).
         wpQuarterBottomRight = Standard.View;
         wpQuarterBottomRight.Width = wpQuarterBottomRight.Width / 2;
         wpQuarterBottomRight.Height = wpQuarterBottomRight.Height / 2;
         wpQuarterBottomRight.X = wpQuarterBottomRight.Width;
         wpQuarterBottomRight.Y = wpQuarterBottomRight.Height;

      }

      public static void SetNumberOfViewports(int count, List<Camera2D> cameras)
      {
         // The clamps run in this order: cap at the number of cameras, raise to 1, then cap at 4.
         // Asking for 4 with 2 cameras gives 2, and asking for 6 with 5 cameras gives 4.
         if (cameras.Count < count)
            count = cameras.Count;
         if (count < 1)
            count = 1;
         if (count > 4)
            count = 4;

         // Cleared first so the list holds only the new layout, one pair per camera in camera
         // order.
         ActiveViewports.Clear();
         switch (count)
         {
            case 1:
               ActiveViewports.Add(new ViewportCam(Standard.View, cameras[0]));
               cameras[0].viewport = Standard.View;
               break;
            case 2:
               ActiveViewports.Add(new ViewportCam(wpHalfLeft, cameras[0]));
               cameras[0].viewport = wpHalfLeft;
               ActiveViewports.Add(new ViewportCam(wpHalfRight, cameras[1]));
               cameras[1].viewport = wpHalfRight;
               break;
            // With three cameras, the first gets the whole left half and the other two stack in
            // the right quarters.
            case 3:
               ActiveViewports.Add(new ViewportCam(wpHalfLeft, cameras[0]));
               cameras[0].viewport = wpHalfLeft;
               ActiveViewports.Add(new ViewportCam(wpQuarterTopRight, cameras[1]));
               cameras[1].viewport = wpQuarterTopRight;
               ActiveViewports.Add(new ViewportCam(wpQuarterBottomRight, cameras[2]));
               cameras[2].viewport = wpQuarterBottomRight;
               break;
            case 4:
               ActiveViewports.Add(new ViewportCam(wpQuarterTopLeft, cameras[0]));
               cameras[0].viewport = wpQuarterTopLeft;
               ActiveViewports.Add(new ViewportCam(wpQuarterTopRight, cameras[1]));
               cameras[1].viewport = wpQuarterTopRight;
               ActiveViewports.Add(new ViewportCam(wpQuarterBottomLeft, cameras[2]));
               cameras[2].viewport = wpQuarterBottomLeft;
               ActiveViewports.Add(new ViewportCam(wpQuarterBottomRight, cameras[3]));
               cameras[3].viewport = wpQuarterBottomRight;
               break;
            default:
               break;
         }
      }
   }

   /// <summary>
   /// Represents a combination between a Camera2D and a Viewport.
   /// Used to setup several viewports for split-screen.
   /// </summary>
   public class ViewportCam
   {
      public Viewport View;
      public Camera2D Camera;

      public ViewportCam(Viewport viewport, Camera2D camera)
      {
         View = viewport;
         Camera = camera;
      }
   }
}
