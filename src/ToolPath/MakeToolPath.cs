/*
 * Builds the marking command text for a calibration frame centred on the origin and hands it to
 * subscribers through MakeToolPathEvent. GetMakeMarkingToolPath derives the frame size from
 * App.AppData. Only when App.AppData.Type is the Jfiber device type does it append a header, the
 * closed rectangle outline and four inward ticks at the edge midpoints, then raise the event once.
 * For any other type no text is built and no event is raised.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CameraModule.ToolPath
{
    public class MakeToolPath
    {
        #region Event define
        /// <summary>
        /// Raised with the finished command string as the sender argument and null event args, so a
        /// handler gets the text by casting sender to string.
        /// </summary>
        public event EventHandler MakeToolPathEvent;
        #endregion

        #region Function

        public void GetMakeMarkingToolPath()
        {
            // The frame size is the AppData size times Scale, and halving uses integer division.
            // For example, Width 80 and Scale 10 give 800, so the frame spans -400 to 400.
            int Width = App.AppData.Width * App.AppData.Scale;
            int Height = App.AppData.Height * App.AppData.Scale;

            int halfWidth = Width / 2;
            int halfHeight = Height / 2;

            int nHalfWidth = halfWidth * -1;
            int nHalfHeight = halfHeight * -1;


            // A tick is a fifth of the half size along its own axis, truncated: a half width of
            // 400 gives horizontal ticks of 80, and the vertical ticks use the half height.
            int uDiv = halfWidth / 5;

            int vDiv = halfHeight / 5;

            #region Axis text area

            if (App.AppData.Type == (int)CameraModuleDevice.DeviceType.Jfiber)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("IN;!ZC320;\r\n");
                sb.Append("!MH" + nHalfWidth.ToString() + "," + nHalfHeight.ToString() + "," + Width.ToString() + "," + Height.ToString() + ",0,2,1,1,1;\r\n");
                sb.Append("!TP0,0;\r\n");
                sb.Append("!SR0;\r\n");
                // The outline starts with a -20 point at the top right corner. It then runs with
                // 20 points through top left, bottom left and bottom right, and back to top right,
                // which closes the rectangle.
                sb.Append("!ZZ" + halfWidth.ToString() + "," + halfHeight.ToString() + ",-20;\r\n");
                sb.Append("!ZZ" + halfWidth.ToString() + "," + halfHeight.ToString() + ",20;\r\n");
                sb.Append("!ZZ" + nHalfWidth.ToString() + "," + halfHeight.ToString() + ",20;\r\n");
                sb.Append("!ZZ" + nHalfWidth.ToString() + "," + nHalfHeight.ToString() + ",20;\r\n");
                sb.Append("!ZZ" + halfWidth.ToString() + "," + nHalfHeight.ToString() + ",20;\r\n");
                sb.Append("!ZZ" + halfWidth.ToString() + "," + halfHeight.ToString() + ",20;\r\n");

                // Each tick group has the same shape: a -20 point on an edge midpoint, a 20 point
                // at the same place, then a 20 point one division toward the centre.
                sb.Append("!ZZ0," + nHalfHeight.ToString() + ",-20;\r\n");
                sb.Append("!ZZ0," + nHalfHeight.ToString() + ",20;\r\n");
                sb.Append("!ZZ0," + (nHalfHeight + vDiv).ToString() + ",20;\r\n");

                sb.Append("!ZZ0," + halfHeight.ToString() + ",-20;\r\n");
                sb.Append("!ZZ0," + halfHeight.ToString() + ",20;\r\n");
                sb.Append("!ZZ0," + (halfHeight - vDiv).ToString() + ",20;\r\n");

                sb.Append("!ZZ" + nHalfWidth.ToString() + ",0,-20;\r\n");
                sb.Append("!ZZ" + nHalfWidth.ToString() + ",0,20;\r\n");
                sb.Append("!ZZ" + (nHalfWidth + uDiv).ToString() + ",0,20;\r\n");

                sb.Append("!ZZ" + halfWidth.ToString() + ",0,-20;\r\n");
                sb.Append("!ZZ" + halfWidth.ToString() + ",0,20;\r\n");
                sb.Append("!ZZ" + (halfWidth - uDiv).ToString() + ",0,20;\r\n");
                sb.Append("!VO;\r\n");
                MakeToolPathEvent?.Invoke(sb.ToString(), null);
            }


            #endregion

        }

        public MakeToolPath()
        {

        }



        #endregion
    }
}
