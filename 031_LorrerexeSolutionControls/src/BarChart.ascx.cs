/*
 * Draws a bar chart of five integer values into a bitmap, saves it as a JPEG file on the server
 * and points an Image control at that file. Page_Load calls CreateChart on each request.
 * CreateChart uses initialiseGraphics to create the bitmap, graphics surface and one brush per
 * value, then drawBarchart paints bars, labels and axes, and a finally block disposes all three.
 * These objects are fields shared between the steps, so drawing needs initialiseGraphics first.
 * Sizes, path, name, values, labels and Interval must be set before the Load event.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Controls
{
    public class BarChart : System.Web.UI.UserControl
    {
        #region .Member Fields.

        protected System.Web.UI.WebControls.Image imgBarChat;

        /// <summary>
        /// The fixed length of five sets the bar count. Values copies into this array: longer input
        /// throws IndexOutOfRangeException, and shorter input leaves the remaining entries
        /// unchanged (zero at first).
        /// </summary>
        private int[] amount = new int[5];

        /// <summary>
        /// Labels copies into this array under the same length rule as Values.
        /// </summary>
        private string[] sLabels = new string[] { "A", "B", "C", "D", "E" };
        private string sImageName = "appriasal_chart";
        private string sExtention = "jpg";
        private string[] sColor = new string[] { "Red", "Blue", "Yellow", "Green", "Silver", "Pink", "Purple" };
        private string[] sColor2 = new string[] { "#0000FF", "#00ff00", "#FFFF00", "#FF00FF", "#FF0000", "#ECABFE" };
        private int iWidth = 500;
        private int iHeight = 300;
        private string sImageURL = "~/Image/";

        private Bitmap myImage;
        private Graphics g;
        private Brush[] myBrushes;

        /// <summary>
        /// Divisor for the number printed above each bar, and for the bar height in the non-scaled
        /// branch of drawBarchart.
        /// </summary>
        private int iInterval = 10000;

        #endregion
        #region .Properties.

        public int Width
        {

            get {return iWidth;}
            set { iWidth = value; }

        }

        public int Height
        {
            get { return iHeight; }
            set { iHeight = value; }


        }

        public string ImageURL
        {
            get { return sImageURL; }
            set { sImageURL = value; }
        }

        public string ImageName
        {
            get { return sImageName; }
            set { sImageName = value; }
        }

        public string Extention
        {
            get { return sExtention; }
            set { sExtention = value; }
        }

        public int[] Values
        {
            set
            {
                for (int i = 0; i < value.Length; i++)
                {
                    amount[i] = Convert.ToInt32(value[i]);
                }
            }
        }

        public string[] Labels
        {
            set
            {
                for (int i = 0; i < value.Length; i++)
                {
                    sLabels[i] = value[i].ToString();
                }
            }
        }

        public int Interval
        {
            get { return iInterval; }
            set { iInterval = value; }
        }

 
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            CreateChart();
            // Sizes the Image control to match the bitmap drawn in CreateChart.
            imgBarChat.Width = iWidth;
            imgBarChat.Height = iHeight;
        }

        private void initialiseGraphics()
        {
            try
            {
                myImage = new Bitmap(iWidth, iHeight, PixelFormat.Format32bppArgb);
                g = Graphics.FromImage(myImage);
                createBrushes();
            }
            catch (Exception ex) { throw ex; }
        }

        private void createBrushes()
        {
            // One brush per value, indexed like amount, so sColor and sColor2 need at least five
            // entries.
            myBrushes = new Brush[amount.Length];
            Color colColor = new Color();


            try
            {
                for (int i = 0; i < myBrushes.Length; i++)
                {
                    switch (sColor[i])
                    {
                        case "Red": colColor = Color.Red; break;
                        case "Blue": colColor = Color.Blue; break;
                        case "Yellow": colColor = Color.Yellow; break;
                        case "Green": colColor = Color.Green; break;
                        case "Silver": colColor = Color.Silver; break;
                        case "Purple": colColor = Color.Purple; break;
                        case "Pink": colColor = Color.Pink; break;
                    }
                    // Comes after the name switch, so the HTML colour sColor2[i] decides the fill
                    // colour of bar i.
                    colColor = System.Drawing.ColorTranslator.FromHtml(sColor2[i]);
                    myBrushes[i] = new SolidBrush(colColor);
                    
                }
            }
            catch (Exception ex) { throw ex; }
        }

        private void drawBarchart(Graphics paraG)
        {
            try
            {
                // With the default 500 px width: each bar slot is 400 / 5 = 80 px apart and each
                // bar 325 / 5 = 65 px wide.
                int width = (int)(((iWidth - (0.2f * iWidth)) / amount.Length));
                int recWidth = (int)((0.65f * iWidth) / amount.Length);
                int height = 0;
                int a = iInterval;
                // Integer percent maths divides before multiplying, so 550 px still gives
                // (550/100)*10 = 50. The defaults place bars from x = 50 on a baseline at y = 279.
                int xhorline1 = (iWidth / 100) * 10;
                int yhorline1 = (iHeight / 100) * 93;
                int xhorline2 = (iWidth / 100) * 4;
                int xhorline2b = iWidth - ((iWidth / 100) * 2);
                // Defaults give y = 300 - 18 - 5 = 277 for the horizontal axis and the labels.
                int yhorline2 = iHeight - (iHeight / 100) * 6 - 5;
                int yhorline2b = iHeight - (iHeight / 100) * 6 - 5;
                int xverline = (iWidth / 100) * 8;
                int xverlineb = (iWidth / 100) * 8;
                // Defaults give a vertical axis at x = 40, from y = 14 to y = 286.
                int yverline = (iHeight / 100) * 3 + 5;
                int yverlineb = iHeight - ((iHeight / 100) * 3) - 5;
                SolidBrush br = new SolidBrush(Color.Black);

                // max starts at 0; if every value is 0, the scaled branch below is never taken, so
                // there is no division by max.
                int max = 0;
                for (int i = 0; i < amount.Length; i++)
                {
                    if (max < amount[i])
                        max = amount[i];
                }
                for (int i = 0; i < amount.Length; i++)
                {
                    // Positive values are scaled so the largest reaches 279 - 25 = 254 px. For
                    // example, values 10000 and 20000 give heights 127 and 254; other values use
                    // value / Interval.
                    if ((amount[i] != 0) && ((yhorline1 - amount[i]) < yverlineb))
                        height = Convert.ToInt32(((float)amount[i] / (float)max) * (yhorline1 - 25));
                    else
                        height = (amount[i]) / a;
                    // The bar top sits 5 px above baseline minus height and the bar is drawn
                    // height - 5 tall; for h = 254 it spans y = 20 to 269 at x = 50 + 80i.
                    g.FillRectangle(myBrushes[i], (width * i) + xhorline1, yhorline1 - height - 5, recWidth, height - 5);
                    // The offset is recWidth / 5 - 1 = 12 px by default, so labels start at x = 62
                    // + 80i.
                    g.DrawString(sLabels[i], new Font("Verdana", 10, FontStyle.Bold), myBrushes[i], (width * i) + xhorline1 + (recWidth / amount.Length - 1), (float)yhorline2);
                    // Prints value / Interval with integer division, so 15000 shows "1", placed 25
                    // px above the bar top.
                    g.DrawString((amount[i] / a).ToString(), new Font("Verdana", 8, FontStyle.Bold), Brushes.Black, (width * i) + xhorline1 + (recWidth / amount.Length - 1), (float)(yhorline1 - height - 20 - 5));
                    // Both axis lines use fixed coordinates and are redrawn on each pass of the
                    // loop.
                    g.DrawLine(Pens.Brown , xhorline2, yhorline2, xhorline2b, yhorline2b);  // x-hor-line
                    g.DrawLine(Pens.Brown , xverline, yverline, xverlineb, yverlineb);  // y-ver-line
                  
                }

            }
            catch (Exception ex) { throw ex; }
        }

        public void CreateChart()
        {
            // The setters copy into the fixed five-element arrays, so both lengths stay equal at
            // five.
            if (amount.Length != 0 && sLabels.Length != 0 && amount.Length == sLabels.Length)
            {
                initialiseGraphics();

                try
                {
                    g.Clear(Color.WhiteSmoke);
                    drawBarchart(g);
                    // MapPath(ImageURL) is joined directly to the name, so ImageURL needs a
                    // trailing slash, as in "~/Image/". The file is JPEG-encoded whatever
                    // Extention says.
                    myImage.Save(Server.MapPath (sImageURL) + sImageName + "." + sExtention, ImageFormat.Jpeg);
                    imgBarChat.ImageUrl = sImageURL + sImageName + "." + sExtention;
                }
                catch (Exception ex)
                {
                    // Drawing and saving errors are shown on the page instead of thrown; errors
                    // raised in initialiseGraphics occur before this try and propagate.
                    MsgBox.ErrPrompt(this.Page, ex.ToString());
                }
                finally
                {
                    // Leaves the fields holding disposed objects; the next CreateChart creates new
                    // ones through initialiseGraphics.
                    foreach (Brush b in myBrushes) b.Dispose();
                    g.Dispose();
                    myImage.Dispose();
                }
            }
            else
            {
                imgBarChat.ImageUrl = sImageURL + sImageName + "." + sExtention;
                MsgBox.ErrPrompt(this.Page, "");
            }
        }
    }
}
