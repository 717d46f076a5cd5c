/*
 * LETS THE USER PICK A PNG, ACCEPTS IT ONLY AT EXACTLY 512x512, PREVIEWS IT AND PUBLISHES IT TO
 * THE STEAM WORKSHOP AS A PUBLIC ITEM THROUGH STEAMWORKS UGC. THE BROWSE AND NAME HANDLERS FILL
 * THE SHARED FIELDS IMG, IMGPATH AND WORKSHOPNAME, AND UPLOADSKIN READS THEM. THE UPLOAD BUTTON
 * LOCKS THE CONTROLS BEFORE THE ASYNC UPLOAD STARTS. THE UPLOAD THEN QUERIES THE NEW ITEM FOR ITS
 * ID, SHOWS IT AND OPENS ITS PAGE. A FAILED SUBMIT, A FAILED QUERY AND A SUCCESS EACH WAIT TWO
 * SECONDS AND THEN CALL RESET TO UNLOCK THE CONTROLS.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Steamworks;
using Steamworks.Ugc;
using System.Threading.Tasks;
using System.Diagnostics;

namespace PelleZo.Forms
{
    // PUBLIC CLASS FORM WORKSHOP
    public class FormWorkshop : Form
    {
        // TO SEE IF USER CAN CHANGE OR ENABLE FUNCTIONS
        public static bool enabledFunctions = true;

        // IMAGE PATH
        private string imgPath;

        // STORE IMAGE
        private Image img;

        // WORKSHOP NAME
        private string workshopName = "workshop name";

        // CONSTRUCTOR FOR FORM
        public FormWorkshop() => InitializeComponent();

        /********************************************/
        // BROWSE BUTTON 
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // OPEN FILE IMAGE
            OpenFileDialog openFile = new OpenFileDialog();

            // THE FILTER ONLY LIMITS THE EXTENSION. THE 512x512 IN ITS LABEL IS NOT ENFORCED HERE,
            // BUT BY THE SIZE CHECKS BELOW.
            openFile.Filter = "PNG file 512x512|*.png";

            // CANCELLING THE DIALOG LEAVES THE IMAGE, PATH, NAME AND PREVIEW AS THEY WERE.
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                // THE PATH IS STORED BEFORE THE SIZE IS KNOWN, SO EACH REJECTING BRANCH BELOW HAS
                // TO CLEAR IT AGAIN.
                imgPath = openFile.FileName;

                // IMAGE.FROMFILE KEEPS THE FILE LOCKED FOR AS LONG AS THE IMAGE IS ALIVE, SO THE
                // IMAGE IT REPLACES IS DISPOSED ONCE THE NEW ONE HAS LOADED.
                Image previous = img;
                img = Image.FromFile(imgPath);
                // EVERY BRANCH BELOW GIVES THE PICTURE BOX A NEW VALUE, SO IT DOES NOT STAY ON THE
                // DISPOSED IMAGE.
                previous?.Dispose();

                // IF THE IMAGE WIDHT AND HEIGHT IS BIGGER THAN 512x512
                if (img.Width > 512 || img.Height > 512)
                {
                    // THE TWO CHECKS ARE ORDERED. A 600x400 IMAGE HAS A WIDTH OVER 512, SO IT
                    // LANDS HERE AS TOO LARGE EVEN THOUGH ITS HEIGHT IS TOO SMALL.
                    browseTextBoxWorkshop.Text = "Image resolution has a large size!    Must be 512x512";
                    textBoxWorkshopName.Text = "workshop name";
                    // CLEARING IMG LOCKS THE NAME BOX AND MAKES SHOWIMAGE EMPTY THE PREVIEW. CLEARING
                    // IMGPATH KEEPS THE REJECTED FILE FROM BEING UPLOADED.
                    img.Dispose();
                    img = null;
                    imgPath = null;
                    ShowImage(img);
                }

                // IF THE IMAGE WIDTH AND HEIGHT IS SMALLER THAN 512x512
                else if (img.Width < 512 || img.Height < 512)
                {
                    // REACHED ONLY WHEN NEITHER SIDE EXCEEDS 512. A 512x300 IMAGE FAILS ON HEIGHT
                    // AND LANDS HERE, AND ONLY AN EXACT 512x512 FALLS THROUGH TO THE ELSE.
                    browseTextBoxWorkshop.Text = "Image resolution has a small size!    Must be 512x512";
                    // SAME ORDER AS THE TOO-LARGE CASE: THE NAME IS RESET WHILE IMG IS STILL SET,
                    // THEN IMG AND IMGPATH ARE CLEARED.
                    textBoxWorkshopName.Text = "workshop name";
                    img.Dispose();
                    img = null;
                    imgPath = null;
                    // PASSING NULL EMPTIES THE PREVIEW.
                    ShowImage(img);
                }
                else
                {
                    // SHOWS THE LINK PATH
                    browseTextBoxWorkshop.Text = imgPath;

                    // KEEP ID 0
                    textBoxWorkshopID.Text = "0";

                    // SHOWS IMAGE
                    ShowImage(img);

                    // ALLOW TO KEEP THE NAME OF FILE 
                    textBoxWorkshopName.Text = Path.GetFileNameWithoutExtension(openFile.SafeFileName);
                }
            }
        }

        /***************************************/
        // CHANGES TO USER'S NAME
        private void textBoxName_TextChanged(object sender, EventArgs e)
        {
            // FOR IMGAGE
            if (img == null)
            {
                // WITH NO IMAGE LOADED, ANY EDIT IS OVERWRITTEN AT ONCE. THE SECOND TEXTCHANGED
                // THAT THIS RAISES FINDS THE SAME TEXT AND LEAVES WORKSHOPNAME UNCHANGED.
                textBoxWorkshopName.Text = "workshop name";
            }
            else
            {
                // THE WORKSHOP NAME WILL BE THE SAME WITH THE TEXT BOX
                string name = textBoxWorkshopName.Text;

                // THE WORKSHOP NAME CANT NOT BE EMPTY
                if (!string.IsNullOrWhiteSpace(name))
                {
                    // AN EMPTY OR WHITESPACE-ONLY BOX KEEPS THE LAST NAME THAT WAS TYPED, SO THE
                    // UPLOAD NEVER GETS A BLANK TITLE. THE BOX'S MAXLENGTH OF 20 CAPS THE TITLE
                    // LENGTH.
                    workshopName = name;
                }
            }
        }

        /*************************************/
        // UPLOAD BUTTON 
        private void btnUpload_Click(object sender, EventArgs e)
        {
            // DISABLE FUNCTIONS
            EnableFunctions(false);

            // UPLOAD IMAGE TO STEAM WORKSHOP
            UploadSkin();
        }

        /****************************/
        // UPLOAD IMAGE TO STEAM WORKSHOP
        private async void UploadSkin()
        {
            // FOR TEST
            Console.WriteLine(imgPath);

            // UPLOAD TEXT
            UploadText("Uploading....");

            // PROGRESS BAR
            ProgressBar(10);

            // IF BUILDING OR SUBMITTING THE ITEM THROWS, AS IT MAY WITH NO IMAGE, RESULT STAYS A FAILED UPLOAD
            PublishResult result = default;
            // IMGPATH IS BOTH THE CONTENT AND THE PREVIEW FILE. A REJECTED OR UNCHOSEN IMAGE
            // LEAVES IT NULL.
            try
            {
                // UPLOAD IMAGE TO STEAM WORKSHOP
                Editor item = Editor.NewMicrotransactionFile
                    .ForAppId(252490)
                    .WithContent(imgPath)
                    .WithTitle(workshopName)
                    .WithDescription("Uploaded with PelleZo.example by Alex & Sam")
                    .WithPreviewFile(imgPath)
                    .WithTag("Skin")
                    .WithTag("Version3")
                    .WithPublicVisibility();

                // WAIT UNTIL IT FULLY UPLOADED
                result = await item.SubmitAsync();
            }
            catch (Exception)
            {
            }

            // START PROGRESS
            ProgressBar(50);

            // IF ITEM IS UPLOADED
            if (result.Success)
                UploadText("Upload is successfuly!");

            // IF ITEM HAS FAILED
            else
            {
                UploadText("Upload has failed");

                // THE PAUSE KEEPS THE FAILURE TEXT ON THE BUTTON BEFORE RESET PUTS BACK "UPLOAD".
                await Task.Delay(2000);

                Reset();

                // LEAVE TASK
                return;
            }

            // GET WORKSHOP ID FROM STEAM WORKSHOP. A QUERY THAT THROWS LEAVES IT WITHOUT A VALUE.
            Item? queryResult = null;
            try
            {
                // LOOKS UP THE ITEM BY THE FILE ID THAT THE SUCCESSFUL SUBMIT RETURNED. THIS IS
                // REACHED ONLY WHEN RESULT.SUCCESS IS TRUE.
                queryResult = await SteamUGC.QueryFileAsync(result.FileId);
            }
            catch (Exception)
            {
            }

            // IF THE ITEM INFORMATION COULD NOT BE RETRIEVED
            if (!queryResult.HasValue)
            {
                UploadText("Retreive information has failed");
                await Task.Delay(2000);
                Reset();
                return;
            }

            // WHEN DONE
            ProgressBar(100);

            // THE SAME ID STRING FILLS THE READ-ONLY ID BOX AND COMPLETES THE PAGE ADDRESS BELOW.
            string PublishedID = queryResult.Value.Id.ToString();
            textBoxWorkshopID.Text = PublishedID;

            // OPEN WORKSHOP PAGE. WHERE NO PROGRAM CAN OPEN IT, THE ID STAYS SHOWN AND THE FORM STILL RESETS.
            try
            {
                Process.Start("https://steamcommunity.com/sharedfiles/filedetails/?id=" + PublishedID);
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }

            // WAITS 2 SECONDS BEFORE RESET
            await Task.Delay(2000);
            // RESET UNLOCKS THE CONTROLS BUT KEEPS IMG, IMGPATH AND WORKSHOPNAME, SO THE SAME FILE
            // CAN BE UPLOADED AGAIN WITHOUT BROWSING.
            Reset();
        }

        /**************************************/
        // PROGRESS BAR FOR UPLOADING IMAGE
        private void ProgressBar(int value) => progressWorkshopBar.Value = value;

        /************************************/
        // UPLOAD BUTTON TEXT CHANGE
        private void UploadText(string text) => btnUpload.Text = text;

        /**************************************/
        // SHOWS IMAGE
        private void ShowImage(Image img) => pictureBoxWorkshop.Image = img;

        /***************************************/
        // ALLOW THE FUNCTIONS TO BE CHANGED
        private void Reset()
        {
            // BUTTON CLICK FUNCTION TEXT
            UploadText("Upload");

            // PROGRESS BAR IS 0%
            ProgressBar(0);

            // ENABLE FUNCTIONS
            EnableFunctions(true);
        }

        /**********************************************/
        // ENABLE FUNCTIONS
        private void EnableFunctions(bool value)
        {
            // UPLOAD, BROWSE AND THE NAME BOX ARE LOCKED TOGETHER, SO THE FIELDS THAT UPLOADSKIN
            // READS CANNOT CHANGE WHILE IT RUNS.
            btnUpload.Enabled = value;
            btnBrowseWorkshop.Enabled = value;
            textBoxWorkshopName.Enabled = value;

            // THE FLAG IS STATIC, SO IT IS SHARED BY EVERY FORMWORKSHOP INSTANCE AND HOLDS THE
            // STATE SET BY THE LAST CALL ON ANY OF THEM.
            enabledFunctions = value;
        }












        /************************************/
        // Clean up any resources being used. 
        protected override void Dispose(bool disposing)
        {
            // INITIALIZECOMPONENT NEVER ASSIGNS COMPONENTS, SO THIS BRANCH IS SKIPPED UNLESS IT IS
            // SET SOMEWHERE ELSE.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // THE BASE CALL DISPOSES THE CHILD CONTROLS. IT DOES NOT DISPOSE THE FORM'S OWN IMG
            // FIELD.
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        private Panel panelWorkshop;
        public FontAwesome.Sharp.IconButton btnUpload;
        public FontAwesome.Sharp.IconButton btnBrowseWorkshop;
        private TextBox browseTextBoxWorkshop;
        public ProgressBar progressWorkshopBar;
        private PictureBox pictureBoxWorkshop;
        public TextBox textBoxWorkshopName;
        private TextBox textBoxWorkshopID;
        /// <summary>
        /// THE NAME BOX GETS ITS TEXT BEFORE ITS TEXTCHANGED HANDLER IS ATTACHED, SO THE INITIAL
        /// "WORKSHOP NAME" NEVER PASSES THROUGH THAT HANDLER, AND WORKSHOPNAME KEEPS ITS LOWERCASE
        /// DEFAULT.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelWorkshop = new System.Windows.Forms.Panel();
            this.textBoxWorkshopID = new System.Windows.Forms.TextBox();
            this.textBoxWorkshopName = new System.Windows.Forms.TextBox();
            this.pictureBoxWorkshop = new System.Windows.Forms.PictureBox();
            this.progressWorkshopBar = new System.Windows.Forms.ProgressBar();
            this.browseTextBoxWorkshop = new System.Windows.Forms.TextBox();
            this.btnBrowseWorkshop = new FontAwesome.Sharp.IconButton();
            this.btnUpload = new FontAwesome.Sharp.IconButton();
            this.panelWorkshop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWorkshop)).BeginInit();
            this.SuspendLayout();
            // 
            // panelWorkshop
            // 
            this.panelWorkshop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(18)))));
            this.panelWorkshop.Controls.Add(this.textBoxWorkshopID);
            this.panelWorkshop.Controls.Add(this.textBoxWorkshopName);
            this.panelWorkshop.Controls.Add(this.pictureBoxWorkshop);
            this.panelWorkshop.Controls.Add(this.progressWorkshopBar);
            this.panelWorkshop.Controls.Add(this.browseTextBoxWorkshop);
            this.panelWorkshop.Controls.Add(this.btnBrowseWorkshop);
            this.panelWorkshop.Controls.Add(this.btnUpload);
            this.panelWorkshop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelWorkshop.Font = new System.Drawing.Font("Bahnschrift SemiCondensed", 18F, System.Drawing.FontStyle.Bold);
            this.panelWorkshop.Location = new System.Drawing.Point(0, 0);
            this.panelWorkshop.Name = "panelWorkshop";
            this.panelWorkshop.Size = new System.Drawing.Size(618, 547);
            this.panelWorkshop.TabIndex = 0;
            // 
            // textBoxWorkshopID
            // 
            this.textBoxWorkshopID.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.textBoxWorkshopID.Font = new System.Drawing.Font("Bahnschrift SemiCondensed", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.textBoxWorkshopID.Location = new System.Drawing.Point(206, 376);
            this.textBoxWorkshopID.MaxLength = 50;
            this.textBoxWorkshopID.Name = "textBoxWorkshopID";
            this.textBoxWorkshopID.ReadOnly = true;
            this.textBoxWorkshopID.Size = new System.Drawing.Size(200, 30);
            this.textBoxWorkshopID.TabIndex = 6;
            this.textBoxWorkshopID.Text = "0";
            this.textBoxWorkshopID.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // textBoxWorkshopName
            // 
            this.textBoxWorkshopName.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.textBoxWorkshopName.Font = new System.Drawing.Font("Bahnschrift SemiCondensed", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.textBoxWorkshopName.Location = new System.Drawing.Point(206, 340);
            this.textBoxWorkshopName.MaxLength = 20;
            this.textBoxWorkshopName.Name = "textBoxWorkshopName";
            this.textBoxWorkshopName.Size = new System.Drawing.Size(200, 30);
            this.textBoxWorkshopName.TabIndex = 5;
            this.textBoxWorkshopName.Text = "WORKSHOP NAME";
            this.textBoxWorkshopName.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBoxWorkshopName.TextChanged += new System.EventHandler(this.textBoxName_TextChanged);
            // 
            // pictureBoxWorkshop
            // 
            this.pictureBoxWorkshop.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.pictureBoxWorkshop.Location = new System.Drawing.Point(206, 134);
            this.pictureBoxWorkshop.Name = "pictureBoxWorkshop";
            this.pictureBoxWorkshop.Size = new System.Drawing.Size(200, 200);
            this.pictureBoxWorkshop.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxWorkshop.TabIndex = 4;
            this.pictureBoxWorkshop.TabStop = false;
            // 
            // progressWorkshopBar
            // 
            this.progressWorkshopBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.progressWorkshopBar.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(140)))), ((int)(((byte)(200)))), ((int)(((byte)(60)))));
            this.progressWorkshopBar.Location = new System.Drawing.Point(0, 484);
            this.progressWorkshopBar.Name = "progressWorkshopBar";
            this.progressWorkshopBar.Size = new System.Drawing.Size(618, 25);
            this.progressWorkshopBar.TabIndex = 3;
            // 
            // browseTextBoxWorkshop
            // 
            this.browseTextBoxWorkshop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.browseTextBoxWorkshop.Font = new System.Drawing.Font("Bahnschrift SemiCondensed", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.browseTextBoxWorkshop.Location = new System.Drawing.Point(12, 95);
            this.browseTextBoxWorkshop.Name = "browseTextBoxWorkshop";
            this.browseTextBoxWorkshop.ReadOnly = true;
            this.browseTextBoxWorkshop.Size = new System.Drawing.Size(594, 33);
            this.browseTextBoxWorkshop.TabIndex = 2;
            this.browseTextBoxWorkshop.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btnBrowseWorkshop
            // 
            this.btnBrowseWorkshop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(205)))), ((int)(((byte)(70)))), ((int)(((byte)(50)))));
            this.btnBrowseWorkshop.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnBrowseWorkshop.FlatAppearance.BorderSize = 0;
            this.btnBrowseWorkshop.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBrowseWorkshop.Font = new System.Drawing.Font("Bahnschrift SemiCondensed", 18F, System.Drawing.FontStyle.Bold);
            this.btnBrowseWorkshop.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnBrowseWorkshop.IconChar = FontAwesome.Sharp.IconChar.None;
            this.btnBrowseWorkshop.IconColor = System.Drawing.Color.Black;
            this.btnBrowseWorkshop.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.btnBrowseWorkshop.Location = new System.Drawing.Point(12, 51);
            this.btnBrowseWorkshop.Name = "btnBrowseWorkshop";
            this.btnBrowseWorkshop.Size = new System.Drawing.Size(157, 38);
            this.btnBrowseWorkshop.TabIndex = 1;
            this.btnBrowseWorkshop.Text = "BROWSE FILE";
            this.btnBrowseWorkshop.UseVisualStyleBackColor = false;
            this.btnBrowseWorkshop.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // btnUpload
            // 
            this.btnUpload.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(205)))), ((int)(((byte)(70)))), ((int)(((byte)(50)))));
            this.btnUpload.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnUpload.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.btnUpload.FlatAppearance.BorderSize = 0;
            this.btnUpload.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnUpload.Font = new System.Drawing.Font("Bahnschrift SemiCondensed", 18F, System.Drawing.FontStyle.Bold);
            this.btnUpload.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            this.btnUpload.IconChar = FontAwesome.Sharp.IconChar.None;
            this.btnUpload.IconColor = System.Drawing.Color.Black;
            this.btnUpload.IconFont = FontAwesome.Sharp.IconFont.Auto;
            this.btnUpload.Location = new System.Drawing.Point(0, 509);
            this.btnUpload.Name = "btnUpload";
            this.btnUpload.Size = new System.Drawing.Size(618, 38);
            this.btnUpload.TabIndex = 0;
            this.btnUpload.Text = "UPLOAD";
            this.btnUpload.UseVisualStyleBackColor = false;
            this.btnUpload.Click += new System.EventHandler(this.btnUpload_Click);
            // 
            // FormWorkshop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(44)))), ((int)(((byte)(39)))));
            this.ClientSize = new System.Drawing.Size(618, 547);
            this.Controls.Add(this.panelWorkshop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormWorkshop";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormWorkshop";
            this.panelWorkshop.ResumeLayout(false);
            this.panelWorkshop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWorkshop)).EndInit();
            this.ResumeLayout(false);

        }









        #endregion
    }
}
