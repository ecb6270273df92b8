namespace FaceSpeaker
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    public partial class FaceSpeakerForm : Form
    {
        private System.ComponentModel.IContainer components;
        private PictureBox PictureBoxCamera;
        private GroupBox grpPersonManager;
        private ListBox lstTrainedPersons;
        private System.Diagnostics.EventLog eventLog1;
        private Button btnRetrain;
        private GroupBox grpSelectedPersonDetails;
        private TextBox txtPersonDetails;
        private GroupBox grpTrainedPersonImages;
        private PictureBox pictureBoxTrainedFace;
        private Button btnDeletePerson;
        private Button btnNextImage;
        private Button btnPrevImage;
        private GroupBox grpAddPerson;
        private Button btnAddPerson;
        private TextBox txtPersonName;
        private Label lblPersonNameDescription;
        private GroupBox grpStatus;
        private Label lblApproximateFramesPerSecondDescription;
        private TextBox txtApproximateFramesPerSecond;
        private TextBox txtVersion;
        private Button btnHelp;
        private Label lblVersionDescription;
        private TextBox txtMessage;
        private Label lblSpeechMessageDescription;
        private CheckBox chkPowerSaver;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.PictureBoxCamera = new System.Windows.Forms.PictureBox();
            this.grpPersonManager = new System.Windows.Forms.GroupBox();
            this.lstTrainedPersons = new System.Windows.Forms.ListBox();
            this.btnRetrain = new System.Windows.Forms.Button();
            this.btnDeletePerson = new System.Windows.Forms.Button();
            this.eventLog1 = new System.Diagnostics.EventLog();
            this.grpSelectedPersonDetails = new System.Windows.Forms.GroupBox();
            this.grpTrainedPersonImages = new System.Windows.Forms.GroupBox();
            this.btnNextImage = new System.Windows.Forms.Button();
            this.btnPrevImage = new System.Windows.Forms.Button();
            this.pictureBoxTrainedFace = new System.Windows.Forms.PictureBox();
            this.txtPersonDetails = new System.Windows.Forms.TextBox();
            this.grpAddPerson = new System.Windows.Forms.GroupBox();
            this.btnAddPerson = new System.Windows.Forms.Button();
            this.txtPersonName = new System.Windows.Forms.TextBox();
            this.lblPersonNameDescription = new System.Windows.Forms.Label();
            this.txtVersion = new System.Windows.Forms.TextBox();
            this.txtApproximateFramesPerSecond = new System.Windows.Forms.TextBox();
            this.lblApproximateFramesPerSecondDescription = new System.Windows.Forms.Label();
            this.grpStatus = new System.Windows.Forms.GroupBox();
            this.chkPowerSaver = new System.Windows.Forms.CheckBox();
            this.lblSpeechMessageDescription = new System.Windows.Forms.Label();
            this.txtMessage = new System.Windows.Forms.TextBox();
            this.lblVersionDescription = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxCamera)).BeginInit();
            this.grpPersonManager.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.eventLog1)).BeginInit();
            this.grpSelectedPersonDetails.SuspendLayout();
            this.grpTrainedPersonImages.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTrainedFace)).BeginInit();
            this.grpAddPerson.SuspendLayout();
            this.grpStatus.SuspendLayout();
            this.SuspendLayout();
            // 
            // PictureBoxCamera
            // 
            this.PictureBoxCamera.BackColor = System.Drawing.Color.MidnightBlue;
            this.PictureBoxCamera.Location = new System.Drawing.Point(410, 5);
            this.PictureBoxCamera.MaximumSize = new System.Drawing.Size(0, 300);
            this.PictureBoxCamera.Name = "PictureBoxCamera";
            this.PictureBoxCamera.Size = new System.Drawing.Size(400, 300);
            this.PictureBoxCamera.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.PictureBoxCamera.TabIndex = 0;
            this.PictureBoxCamera.TabStop = false;
            // 
            // grpPersonManager
            // 
            this.grpPersonManager.AccessibleDescription = "";
            this.grpPersonManager.AccessibleName = "Person management";
            this.grpPersonManager.Controls.Add(this.lstTrainedPersons);
            this.grpPersonManager.Controls.Add(this.btnRetrain);
            this.grpPersonManager.Controls.Add(this.btnDeletePerson);
            this.grpPersonManager.ForeColor = System.Drawing.Color.White;
            this.grpPersonManager.Location = new System.Drawing.Point(410, 410);
            this.grpPersonManager.Name = "grpPersonManager";
            this.grpPersonManager.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.grpPersonManager.Size = new System.Drawing.Size(400, 240);
            this.grpPersonManager.TabIndex = 3;
            this.grpPersonManager.TabStop = false;
            this.grpPersonManager.Text = "Trained &persons";
            // 
            // lstTrainedPersons
            // 
            this.lstTrainedPersons.AccessibleDescription = "";
            this.lstTrainedPersons.AccessibleName = "trained persons";
            this.lstTrainedPersons.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lstTrainedPersons.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lstTrainedPersons.ForeColor = System.Drawing.Color.White;
            this.lstTrainedPersons.FormattingEnabled = true;
            this.lstTrainedPersons.ItemHeight = 20;
            this.lstTrainedPersons.Location = new System.Drawing.Point(13, 31);
            this.lstTrainedPersons.MultiColumn = true;
            this.lstTrainedPersons.Name = "lstTrainedPersons";
            this.lstTrainedPersons.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lstTrainedPersons.Size = new System.Drawing.Size(374, 164);
            this.lstTrainedPersons.Sorted = true;
            this.lstTrainedPersons.TabIndex = 4;
            this.lstTrainedPersons.SelectedIndexChanged += new System.EventHandler(this.lstTrainedPersons_SelectedIndexChanged);
            // 
            // btnRetrain
            // 
            this.btnRetrain.AccessibleName = "Add training data";
            this.btnRetrain.BackColor = System.Drawing.Color.Green;
            this.btnRetrain.Location = new System.Drawing.Point(13, 195);
            this.btnRetrain.Name = "btnRetrain";
            this.btnRetrain.Size = new System.Drawing.Size(187, 40);
            this.btnRetrain.TabIndex = 5;
            this.btnRetrain.Text = "Add &training data";
            this.btnRetrain.UseVisualStyleBackColor = false;
            this.btnRetrain.Click += new System.EventHandler(this.btnRetrain_Click);
            // 
            // btnDeletePerson
            // 
            this.btnDeletePerson.AccessibleDescription = "";
            this.btnDeletePerson.AccessibleName = "Delete Person...";
            this.btnDeletePerson.BackColor = System.Drawing.Color.Red;
            this.btnDeletePerson.Location = new System.Drawing.Point(200, 195);
            this.btnDeletePerson.Name = "btnDeletePerson";
            this.btnDeletePerson.Size = new System.Drawing.Size(187, 40);
            this.btnDeletePerson.TabIndex = 6;
            this.btnDeletePerson.Text = "&Delete person...";
            this.btnDeletePerson.UseVisualStyleBackColor = false;
            this.btnDeletePerson.Click += new System.EventHandler(this.btnDeletePerson_Click);
            // 
            // eventLog1
            // 
            this.eventLog1.SynchronizingObject = this;
            // 
            // grpSelectedPersonDetails
            // 
            this.grpSelectedPersonDetails.AccessibleDescription = "";
            this.grpSelectedPersonDetails.AccessibleName = "Selected person details";
            this.grpSelectedPersonDetails.Controls.Add(this.grpTrainedPersonImages);
            this.grpSelectedPersonDetails.Controls.Add(this.txtPersonDetails);
            this.grpSelectedPersonDetails.ForeColor = System.Drawing.Color.White;
            this.grpSelectedPersonDetails.Location = new System.Drawing.Point(5, 325);
            this.grpSelectedPersonDetails.Name = "grpSelectedPersonDetails";
            this.grpSelectedPersonDetails.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.grpSelectedPersonDetails.Size = new System.Drawing.Size(400, 320);
            this.grpSelectedPersonDetails.TabIndex = 7;
            this.grpSelectedPersonDetails.TabStop = false;
            this.grpSelectedPersonDetails.Text = "&Selected person details";
            // 
            // grpTrainedPersonImages
            // 
            this.grpTrainedPersonImages.AccessibleDescription = "";
            this.grpTrainedPersonImages.AccessibleName = "Trained face images";
            this.grpTrainedPersonImages.BackColor = System.Drawing.Color.Black;
            this.grpTrainedPersonImages.Controls.Add(this.btnNextImage);
            this.grpTrainedPersonImages.Controls.Add(this.btnPrevImage);
            this.grpTrainedPersonImages.Controls.Add(this.pictureBoxTrainedFace);
            this.grpTrainedPersonImages.ForeColor = System.Drawing.Color.White;
            this.grpTrainedPersonImages.Location = new System.Drawing.Point(13, 155);
            this.grpTrainedPersonImages.Name = "grpTrainedPersonImages";
            this.grpTrainedPersonImages.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.grpTrainedPersonImages.Size = new System.Drawing.Size(374, 201);
            this.grpTrainedPersonImages.TabIndex = 9;
            this.grpTrainedPersonImages.TabStop = false;
            this.grpTrainedPersonImages.Text = "Trained face images";
            // 
            // btnNextImage
            // 
            this.btnNextImage.AccessibleDescription = "Next Image";
            this.btnNextImage.BackColor = System.Drawing.Color.DarkBlue;
            this.btnNextImage.Font = new System.Drawing.Font("Verdana", 36F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnNextImage.Location = new System.Drawing.Point(276, 31);
            this.btnNextImage.Name = "btnNextImage";
            this.btnNextImage.Size = new System.Drawing.Size(86, 175);
            this.btnNextImage.TabIndex = 11;
            this.btnNextImage.Text = "&>";
            this.btnNextImage.UseVisualStyleBackColor = false;
            this.btnNextImage.Click += new System.EventHandler(this.btnNextImage_Click);
            // 
            // btnPrevImage
            // 
            this.btnPrevImage.AccessibleDescription = "Previous Image";
            this.btnPrevImage.BackColor = System.Drawing.Color.DarkBlue;
            this.btnPrevImage.Font = new System.Drawing.Font("Verdana", 36F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnPrevImage.Location = new System.Drawing.Point(13, 32);
            this.btnPrevImage.Name = "btnPrevImage";
            this.btnPrevImage.Size = new System.Drawing.Size(86, 175);
            this.btnPrevImage.TabIndex = 10;
            this.btnPrevImage.Text = "&<";
            this.btnPrevImage.UseVisualStyleBackColor = false;
            this.btnPrevImage.Click += new System.EventHandler(this.btnPrevImage_Click);
            // 
            // pictureBoxTrainedFace
            // 
            this.pictureBoxTrainedFace.BackColor = System.Drawing.Color.Blue;
            this.pictureBoxTrainedFace.Location = new System.Drawing.Point(100, 31);
            this.pictureBoxTrainedFace.Name = "pictureBoxTrainedFace";
            this.pictureBoxTrainedFace.Size = new System.Drawing.Size(175, 175);
            this.pictureBoxTrainedFace.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxTrainedFace.TabIndex = 0;
            this.pictureBoxTrainedFace.TabStop = false;
            // 
            // txtPersonDetails
            // 
            this.txtPersonDetails.AccessibleDescription = "";
            this.txtPersonDetails.AccessibleName = "Person details";
            this.txtPersonDetails.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtPersonDetails.ForeColor = System.Drawing.Color.White;
            this.txtPersonDetails.Location = new System.Drawing.Point(13, 31);
            this.txtPersonDetails.Multiline = true;
            this.txtPersonDetails.Name = "txtPersonDetails";
            this.txtPersonDetails.ReadOnly = true;
            this.txtPersonDetails.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtPersonDetails.Size = new System.Drawing.Size(374, 124);
            this.txtPersonDetails.TabIndex = 8;
            this.txtPersonDetails.WordWrap = false;
            // 
            // grpAddPerson
            // 
            this.grpAddPerson.AccessibleDescription = "";
            this.grpAddPerson.AccessibleName = "Add person";
            this.grpAddPerson.Controls.Add(this.btnAddPerson);
            this.grpAddPerson.Controls.Add(this.txtPersonName);
            this.grpAddPerson.Controls.Add(this.lblPersonNameDescription);
            this.grpAddPerson.ForeColor = System.Drawing.Color.White;
            this.grpAddPerson.Location = new System.Drawing.Point(410, 325);
            this.grpAddPerson.Margin = new System.Windows.Forms.Padding(0);
            this.grpAddPerson.Name = "grpAddPerson";
            this.grpAddPerson.Size = new System.Drawing.Size(400, 80);
            this.grpAddPerson.TabIndex = 0;
            this.grpAddPerson.TabStop = false;
            this.grpAddPerson.Text = "Add person";
            // 
            // btnAddPerson
            // 
            this.btnAddPerson.BackColor = System.Drawing.Color.Green;
            this.btnAddPerson.Location = new System.Drawing.Point(272, 31);
            this.btnAddPerson.Name = "btnAddPerson";
            this.btnAddPerson.Size = new System.Drawing.Size(125, 31);
            this.btnAddPerson.TabIndex = 2;
            this.btnAddPerson.Text = "&Add person";
            this.btnAddPerson.UseVisualStyleBackColor = false;
            this.btnAddPerson.Click += new System.EventHandler(this.btnAddPerson_Click);
            // 
            // txtPersonName
            // 
            this.txtPersonName.AccessibleName = "Name";
            this.txtPersonName.BackColor = System.Drawing.SystemColors.ControlDark;
            this.txtPersonName.Location = new System.Drawing.Point(97, 31);
            this.txtPersonName.Name = "txtPersonName";
            this.txtPersonName.Size = new System.Drawing.Size(175, 31);
            this.txtPersonName.TabIndex = 1;
            this.txtPersonName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtPersonName_KeyDown);
            // 
            // lblPersonNameDescription
            // 
            this.lblPersonNameDescription.AccessibleName = "name";
            this.lblPersonNameDescription.AutoSize = true;
            this.lblPersonNameDescription.Location = new System.Drawing.Point(13, 31);
            this.lblPersonNameDescription.Name = "lblPersonNameDescription";
            this.lblPersonNameDescription.Size = new System.Drawing.Size(64, 23);
            this.lblPersonNameDescription.TabIndex = 0;
            this.lblPersonNameDescription.Text = "&Name";
            // 
            // txtVersion
            // 
            this.txtVersion.AccessibleDescription = "";
            this.txtVersion.AccessibleName = "Program version";
            this.txtVersion.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtVersion.ForeColor = System.Drawing.Color.White;
            this.txtVersion.Location = new System.Drawing.Point(200, 85);
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.ReadOnly = true;
            this.txtVersion.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtVersion.Size = new System.Drawing.Size(187, 31);
            this.txtVersion.TabIndex = 16;
            this.txtVersion.Text = "1.0";
            // 
            // txtApproximateFramesPerSecond
            // 
            this.txtApproximateFramesPerSecond.AccessibleDescription = "";
            this.txtApproximateFramesPerSecond.AccessibleName = "Frames per second";
            this.txtApproximateFramesPerSecond.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtApproximateFramesPerSecond.ForeColor = System.Drawing.Color.White;
            this.txtApproximateFramesPerSecond.Location = new System.Drawing.Point(200, 31);
            this.txtApproximateFramesPerSecond.Name = "txtApproximateFramesPerSecond";
            this.txtApproximateFramesPerSecond.ReadOnly = true;
            this.txtApproximateFramesPerSecond.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtApproximateFramesPerSecond.Size = new System.Drawing.Size(187, 31);
            this.txtApproximateFramesPerSecond.TabIndex = 14;
            this.txtApproximateFramesPerSecond.Text = "0";
            // 
            // lblApproximateFramesPerSecondDescription
            // 
            this.lblApproximateFramesPerSecondDescription.AccessibleDescription = "";
            this.lblApproximateFramesPerSecondDescription.AccessibleName = "Frames per second";
            this.lblApproximateFramesPerSecondDescription.AutoSize = true;
            this.lblApproximateFramesPerSecondDescription.ForeColor = System.Drawing.Color.White;
            this.lblApproximateFramesPerSecondDescription.Location = new System.Drawing.Point(13, 31);
            this.lblApproximateFramesPerSecondDescription.Name = "lblApproximateFramesPerSecondDescription";
            this.lblApproximateFramesPerSecondDescription.Size = new System.Drawing.Size(187, 23);
            this.lblApproximateFramesPerSecondDescription.TabIndex = 13;
            this.lblApproximateFramesPerSecondDescription.Text = "&frames per second";
            // 
            // grpStatus
            // 
            this.grpStatus.AccessibleDescription = "";
            this.grpStatus.AccessibleName = "Program";
            this.grpStatus.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.grpStatus.Controls.Add(this.chkPowerSaver);
            this.grpStatus.Controls.Add(this.lblSpeechMessageDescription);
            this.grpStatus.Controls.Add(this.txtMessage);
            this.grpStatus.Controls.Add(this.lblVersionDescription);
            this.grpStatus.Controls.Add(this.btnHelp);
            this.grpStatus.Controls.Add(this.lblApproximateFramesPerSecondDescription);
            this.grpStatus.Controls.Add(this.txtApproximateFramesPerSecond);
            this.grpStatus.Controls.Add(this.txtVersion);
            this.grpStatus.ForeColor = System.Drawing.Color.White;
            this.grpStatus.Location = new System.Drawing.Point(5, 5);
            this.grpStatus.Name = "grpStatus";
            this.grpStatus.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.grpStatus.Size = new System.Drawing.Size(400, 320);
            this.grpStatus.TabIndex = 12;
            this.grpStatus.TabStop = false;
            this.grpStatus.Text = "Program";
            // 
            // chkPowerSaver
            // 
            this.chkPowerSaver.AccessibleName = "Power saver";
            this.chkPowerSaver.AutoSize = true;
            this.chkPowerSaver.Checked = true;
            this.chkPowerSaver.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkPowerSaver.Location = new System.Drawing.Point(86, 240);
            this.chkPowerSaver.Name = "chkPowerSaver";
            this.chkPowerSaver.Size = new System.Drawing.Size(145, 27);
            this.chkPowerSaver.TabIndex = 19;
            this.chkPowerSaver.Text = "P&ower saver";
            this.chkPowerSaver.UseVisualStyleBackColor = true;
            this.chkPowerSaver.CheckedChanged += new System.EventHandler(this.chkPowerSaver_CheckedChanged);
            // 
            // lblSpeechMessageDescription
            // 
            this.lblSpeechMessageDescription.AccessibleDescription = "";
            this.lblSpeechMessageDescription.AccessibleName = "Speech message";
            this.lblSpeechMessageDescription.AutoSize = true;
            this.lblSpeechMessageDescription.ForeColor = System.Drawing.Color.White;
            this.lblSpeechMessageDescription.Location = new System.Drawing.Point(13, 138);
            this.lblSpeechMessageDescription.Name = "lblSpeechMessageDescription";
            this.lblSpeechMessageDescription.Size = new System.Drawing.Size(169, 23);
            this.lblSpeechMessageDescription.TabIndex = 17;
            this.lblSpeechMessageDescription.Text = "Speech &message";
            // 
            // txtMessage
            // 
            this.txtMessage.AccessibleDescription = "";
            this.txtMessage.AccessibleName = "Speech message";
            this.txtMessage.BackColor = System.Drawing.SystemColors.ControlDarkDark;
            this.txtMessage.ForeColor = System.Drawing.Color.White;
            this.txtMessage.Location = new System.Drawing.Point(13, 166);
            this.txtMessage.Multiline = true;
            this.txtMessage.Name = "txtMessage";
            this.txtMessage.ReadOnly = true;
            this.txtMessage.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtMessage.Size = new System.Drawing.Size(374, 62);
            this.txtMessage.TabIndex = 18;
            // 
            // lblVersionDescription
            // 
            this.lblVersionDescription.AccessibleDescription = "";
            this.lblVersionDescription.AccessibleName = "Program version";
            this.lblVersionDescription.AutoSize = true;
            this.lblVersionDescription.ForeColor = System.Drawing.Color.White;
            this.lblVersionDescription.Location = new System.Drawing.Point(13, 85);
            this.lblVersionDescription.Name = "lblVersionDescription";
            this.lblVersionDescription.Size = new System.Drawing.Size(159, 23);
            this.lblVersionDescription.TabIndex = 15;
            this.lblVersionDescription.Text = "Product &version";
            // 
            // btnHelp
            // 
            this.btnHelp.AccessibleDescription = "";
            this.btnHelp.AccessibleName = "FaceSpeaker online help...";
            this.btnHelp.BackColor = System.Drawing.Color.Blue;
            this.btnHelp.Location = new System.Drawing.Point(13, 275);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(374, 40);
            this.btnHelp.TabIndex = 20;
            this.btnHelp.Text = "FaceSpeaker online &help...";
            this.btnHelp.UseVisualStyleBackColor = false;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // FaceSpeakerForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(799, 661);
            this.Controls.Add(this.grpAddPerson);
            this.Controls.Add(this.grpSelectedPersonDetails);
            this.Controls.Add(this.grpStatus);
            this.Controls.Add(this.grpPersonManager);
            this.Controls.Add(this.PictureBoxCamera);
            this.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "FaceSpeakerForm";
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.Text = "Face Speaker";
            this.Load += new System.EventHandler(this.FaceSpeakerForm_Load_1);
            this.Resize += new System.EventHandler(this.FaceSpeakerForm_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBoxCamera)).EndInit();
            this.grpPersonManager.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.eventLog1)).EndInit();
            this.grpSelectedPersonDetails.ResumeLayout(false);
            this.grpSelectedPersonDetails.PerformLayout();
            this.grpTrainedPersonImages.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTrainedFace)).EndInit();
            this.grpAddPerson.ResumeLayout(false);
            this.grpAddPerson.PerformLayout();
            this.grpStatus.ResumeLayout(false);
            this.grpStatus.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
