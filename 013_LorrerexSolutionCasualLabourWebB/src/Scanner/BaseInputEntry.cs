/*
 * Runs a manual entry screen for scanning a person in or out by Nric. A postback from the Nric box
 * looks up today's cache record for that Nric whose time-out is still empty. If there is none, the
 * form is set up for a scan-in; if there is one, it is filled for a scan-out with name and card
 * locked. The scan button checks the required fields, runs the same lookup again, then inserts a
 * new record or stamps the time-out on the open one. Each of these writes is followed by a "Pass"
 * log entry, and the form is then cleared.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Params;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Scanner
{
    public class BaseInputEntry : ScannerBasePage
    {
        #region Controls

        protected Panel Panel1;
        protected UpdatePanel UpdatePanel1;
        protected TextBox txtNric;
        protected TextBox txtName;
        protected TextBox txtCardNo;
        protected TextBox txtRemark;
        protected TextBox txtDate;
        protected TextBox txtTimeIn;
        protected TextBox txtTimeOut;
        protected Button btnScan;
        protected Label lblMessage;

        #endregion

        #region Protected Method

        /// <summary>
        /// On the first load only the location is set. On later postbacks the lookup runs only when
        /// the event source read from the request equals the Nric box's client ID.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
            }
            else
            {
                var sourceId = Request[postEventSourceID];
                var argumentId = Request[postEventArgumentID];

                if (sourceId == txtNric.ClientID)
                {
                    ScanNric();
                }
            }
        }

        /// <summary>
        /// Validation stops at the first empty field, checked in the order Nric, name, card, so
        /// only one message shows: an empty name with an empty card reports only "Name".
        /// ProcessData must run before ResetScreen because it reads the text boxes that ResetScreen
        /// empties.
        /// </summary>
        protected void btnScan_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(txtNric.Text.Trim()))
            {
                lblMessage.Text = string.Format(Alert.RequireInput, "Nric");
            }
            else if (string.IsNullOrEmpty(txtName.Text.Trim()))
            {
                lblMessage.Text = string.Format(Alert.RequireInput, "Name");
            }
            else if (string.IsNullOrEmpty(txtCardNo.Text.Trim()))
            {
                lblMessage.Text = string.Format(Alert.RequireInput, "P Card");
            }
            else
            {
                ProcessData();
                ResetScreen();

                txtNric.Focus();
            }            
        }

        #endregion

        #region Private Method

        private void InitControls()
        {
            // The location is stored on the session sign-in token; the master page shows it in its
            // location label.
            SignInToken.Location = "Input Entry";
        }

        // Bind Data
        private void BindData()
        {
            // Decides the screen mode from the database and fills the boxes to match; nothing is
            // written here.
            try
            {
                // Check Is Exist
                var handler = new BaseHandler(Credential)
                {
                    ScannerItem = new Shared.Scanner.Items.ScannerItem
                    {
                        Location = ActiveStation,
                        CardNo = ActiveCardAction
                    }
                };

                // An open record means the same Nric, today's date and no time-out yet. Null means
                // the person has not scanned in today or has already scanned out, so the screen
                // falls back to scan-in.
                var cache = handler.GetEntity<Entities.CacheEntity>(new CacheParam {
                    Query = { 
                        Nric = txtNric.Text.Trim(),
                        Date = DateTime.Today,
                        TimeOutIsNull = true
                    }
                });

                if (cache == null)
                {
                    // Scan In
                    txtName.ReadOnly = false;
                    txtCardNo.ReadOnly = false;

                    txtName.Text = "";
                    txtCardNo.Text = "";
                    // Date and time-in are prefilled from the server clock to the minute, for
                    // example 2 becomes "08:05"; ProcessData later parses these strings back.
                    txtDate.Text = DateTime.Today.ToString("yyyy/MM/dd");
                    txtTimeIn.Text = DateTime.Now.ToString("HH:mm");
                    txtTimeOut.Text = "";

                    btnScan.Text = "Scan In";
                }
                else
                {
                    // Scan Out
                    txtName.ReadOnly = true;
                    txtCardNo.ReadOnly = true;

                    txtName.Text = cache.Name;
                    txtCardNo.Text = cache.CardNo;
                    txtRemark.Text = cache.Remark;
                    txtDate.Text = cache.Date.ToDateTime().ToString("yyyy/MM/dd");
                    txtTimeIn.Text = cache.TimeIn.ToDateTime().ToString("HH:mm");
                    // Only the displayed time-out is set to now; it is stored only when the button
                    // is pressed.
                    txtTimeOut.Text = DateTime.Now.ToString("HH:mm");

                    btnScan.Text = "Scan Out";
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Empty input clears the whole form. Input shorter than 9 characters after trimming leaves
        /// the form untouched, so "S123" does nothing while more characters are expected. Nine or
        /// more characters clear the message and run the lookup.
        /// </summary>
        private void ScanNric()
        {
            if (string.IsNullOrEmpty(txtNric.Text.Trim()))
            {
                ResetScreen();
                return;
            }

            if (txtNric.Text.Trim().Length < 9)
            {
                return;
            }

            lblMessage.Text = "";
            BindData();
        }

        private void ProcessData()
        {
            try
            {
                // Check Is Exist
                var handler = new BaseHandler(Credential)
                {
                    ScannerItem = new Lorrerex.Solution.Shared.Scanner.Items.ScannerItem
                    {
                        Location = ActiveStation,
                        CardNo = ActiveCardAction
                    }
                };

                var logHandler = new LogHandler(Credential) {
                    ScannerItem = new Lorrerex.Solution.Shared.Scanner.Items.ScannerItem{
                        Location = ActiveStation,
                        CardNo = ActiveCardAction
                    }
                };

                // The open-record query runs again rather than trusting the button label, so the
                // write follows the database state at click time.
                var cache = handler.GetEntity<Entities.CacheEntity>(new CacheParam
                {
                    Query =
                    {
                        Nric = txtNric.Text.Trim(),
                        Date = DateTime.Today,
                        TimeOutIsNull = true
                    }
                });

                if (cache == null)
                {
                    // Scan In
                    var entity = new Entities.CacheEntity
                    {
                        Nric = txtNric.Text.Trim(),
                        Name = txtName.Text.Trim(),
                        CardNo = txtCardNo.Text.Trim(),
                        Remark = txtRemark.Text.Trim(),
                        Date = txtDate.Text.ToDateTime(),
                        TimeIn = txtTimeIn.Text.ToTime()
                    };

                    // The returned id is set on the entity before the log insert, so the logged
                    // entity carries the stored row's id.
                    entity.Id = handler.InsertReturnId(entity);
                    logHandler.Insert(entity, "Pass");
                }
                else
                {
                    // Scan Out
                    cache.TimeOut = txtTimeOut.Text.ToTime();
                    cache.Remark = txtRemark.Text.Trim();

                    handler.Update(cache);
                    logHandler.Insert(cache, "Pass");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        // Reset
        private void ResetScreen()
        {
            // Brings the form back to its empty, editable "Scan" state. This is used after a
            // successful submit and when the Nric box is emptied.
            txtNric.Text = "";
            txtName.Text = "";
            txtCardNo.Text = "";
            txtRemark.Text = "";
            txtDate.Text = "";
            txtTimeIn.Text = "";
            txtTimeOut.Text = "";

            txtName.ReadOnly = false;
            txtCardNo.ReadOnly = false;
            txtRemark.ReadOnly = false;

            btnScan.Text = "Scan";
            lblMessage.Text = "";
        }

        #endregion
    }
}
