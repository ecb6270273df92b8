namespace FaceSpeaker
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Media;
    using System.Windows.Forms;

    /// <summary>
    /// This class handles the form with the main user interface, the main window.
    /// </summary>
    public partial class FaceSpeakerForm : Form, IUserInterface
    {
        /// <summary>
        /// Timer used by window updater function.
        /// </summary>
        private Stopwatch updaterStopwatch = new Stopwatch();

        /// <summary>
        /// Stores if the window is currently updating or if an update is possible.
        /// </summary>
        private bool updating;

        /// <summary>
        /// Camera image to be displayed on screen.
        /// </summary>
        private Bitmap nextCameraImage = null;

        /// <summary>
        /// The last person that was identified.
        /// </summary>
        private Person lastIdentification = Person.Nobody;

        /// <summary>
        /// Path to the next wav file that is to be played.
        /// </summary>
        private string nextSound = "";

        /// <summary>
        /// Message to be spoken or printed in the message box on screen.
        /// </summary>
        private string nextMessage = "";

        /// <summary>
        /// The module that handles speech.
        /// </summary>
        private ISpeechSynthesizer messageOutput = new SapiSpeechSynthesizer();

        /// <summary>
        /// Class for playing wav sounds to be played.
        /// </summary>
        private SoundPlayer soundPlayer = new SoundPlayer();

        /// <summary>
        /// Reference to facespeaker backend main class.
        /// </summary>
        private FaceSpeaker program;

        /// <summary>
        /// Constructor for the main window.
        /// </summary>
        public FaceSpeakerForm()
        {
            // The backend is created before the controls exist and receives this form as its user
            // interface. Its newFrame event is only subscribed after InitializeComponent, once the
            // handler's controls are in place. The backend starts once the window is shown: Mono
            // raises Load before Invoke knows the window's thread, and runs an Invoke made then on
            // the calling thread.
            program = new FaceSpeaker(this);
            this.InitializeComponent();
            this.Shown += new EventHandler(this.FaceSpeakerForm_Shown);
            this.FormClosing += new FormClosingEventHandler(this.FaceSpeakerForm_FormClosing);
            program.newFrame += new NewFrameEventHandler(this.onNewFrame);
        }

        /// <summary>
        /// Last time the program ran identification on the captured frame.
        /// </summary>
        private long lastTimeRun;

        /// <summary>
        /// Stores if console beeps are used instead of sound files.
        /// </summary>
        private bool beep;

        /// <summary>
        /// Stores if the last identification was signalled with a beep.
        /// </summary>
        private bool BeepedLastTime;

        /// <summary>
        /// Method that runs every time the camera has captured a new frame.
        /// </summary>
        /// <param name="sender">Origin of invocation.</param>
        /// <param name="e">Event arguments.</param>
        private void onNewFrame(object sender, EventArgs e)
        {
            // Only run the identification every second.
            if (program.currentTime >= this.lastTimeRun + 1000)
            {
                // Identification runs at most once per 1000 units of program.currentTime, whatever
                // the frame rate. For example, runs at 0 and 1000 skip every frame in between.
                lastTimeRun = program.currentTime;
                Person currentlyIdentifiedPerson = program.getIdentifiedPersons();

                // A face that was present has disappeared. Standby is left so that detection
                // continues at full rate. The method returns so that the later branches do not
                // also fire in the same run.
                if (currentlyIdentifiedPerson == Person.Nobody && lastIdentification != Person.Nobody)
                {
                    program.leaveStandby(true);
                    lastIdentification = currentlyIdentifiedPerson;
                    this.BeepedLastTime = false;
                    if (beep)
                    {
                        Console.Beep(200, 350);
                    }
                    else
                    {
                        this.playSound("facelost");
                    }
                    return;
                }

                // An unknown face is announced only on the change into the unknown state.
                // Consecutive unknown results stay silent.
                if (currentlyIdentifiedPerson == Person.unknown && lastIdentification != currentlyIdentifiedPerson)
                {
                    lastIdentification = currentlyIdentifiedPerson;
                    this.BeepedLastTime = false;
                    if (beep)
                    {
                        Console.Beep(350, 500);
                    }
                    else
                    {
                        this.playSound("unknownface");
                    }
                    return;
                }

                // A different known person was found, so the change is signalled and the name is
                // spoken. BeepedLastTime marks that one confirmation beep is still owed on the
                // next run.
                if (currentlyIdentifiedPerson != lastIdentification
                    && currentlyIdentifiedPerson != Person.unknown
                    && currentlyIdentifiedPerson != Person.Nobody)
                {
                    program.leaveStandby(true);
                    lastIdentification = currentlyIdentifiedPerson;
                    if (beep)
                    {
                        Console.Beep(500, 250);
                    }
                    else
                    {
                        this.playSound("facefound");
                    }

                    this.BeepedLastTime = true;

                    // Output the message.
                    messageOutput.outputMessage(currentlyIdentifiedPerson.name);
                    return;
                }

                // When the same result is seen on the next run, one confirmation beep is given and
                // standby is entered. Clearing BeepedLastTime first makes this happen only once
                // per identification. Repeated Nobody or unknown results reach this branch with
                // the flag false and do nothing.
                if (currentlyIdentifiedPerson == lastIdentification)
                {
                    // When the same person is still identified, beep once and enter standby.
                    if (this.BeepedLastTime)
                    {
                        BeepedLastTime = false;
                        program.enterStandby(true);
                        Console.Beep(500, 500);
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Method that requests the gui to be updated.
        /// </summary>
        public void update()
        {
            // Invoke blocks the calling background thread until guiUpdater has finished on the GUI
            // thread. Before the window handle exists Invoke throws, and that exception is
            // swallowed here, so early updates are dropped.
            try
            {
                // A request that arrives while guiUpdater is already running is skipped rather
                // than queued. Its pending message, image or sound fields stay set and are picked
                // up by the next update.
                if (!updating)
                {
                    // Send a request to the GUI thread to invoke the updater from the backgrund thread.
                    this.Invoke(new guiUpdater(this.guiUpdater));
                }
            }
            catch
            {
                //// This will throw exceptions if called before the window is done loading.
            }
        }

        /// <summary>
        /// Method that updates the ui on the gui thread.
        /// </summary>
        public void guiUpdater()
        {
            // This flag is set for the whole body so that update calls made during it do not
            // invoke a second, nested update; it is cleared even when the body fails.
            updating = true;
            try
            {
                this.txtApproximateFramesPerSecond.Text = program.approximateFramesPerSecond.ToString();

                // The pending message is taken and cleared at once, so that later updates do not
                // repeat it and a message set meanwhile waits for the next update.
                string message = System.Threading.Interlocked.Exchange(ref nextMessage, "");
                if (message != "")
                {
                    messageOutput.outputMessage(message);
                    txtMessage.Text = message;
                }

                // The pending frame is taken the same way, so each captured frame is displayed at
                // most once; the frame it replaces on screen is released.
                Bitmap cameraImage = System.Threading.Interlocked.Exchange(ref nextCameraImage, null);
                if (cameraImage != null)
                {
                    Image shownImage = this.PictureBoxCamera.Image;
                    this.PictureBoxCamera.Image = cameraImage;
                    if (shownImage != null)
                        shownImage.Dispose();
                }

                // The list is rebuilt only when the number of trained persons differs from the
                // number of list entries. The list box is sorted, so the entries appear
                // alphabetically regardless of dictionary order.
                if (program.trainedPersons.Count != this.lstTrainedPersons.Items.Count)
                {
                    this.lstTrainedPersons.Items.Clear();
                    foreach (Person p in program.trainedPersons.Values)
                    {
                        this.lstTrainedPersons.Items.Add(p.name);
                    }
                }

                if (nextSound != "")
                {
                    // The sound path is only set when playSound found the file, so SoundLocation
                    // never points to a missing file from there. Play returns immediately and plays
                    // asynchronously.
                    soundPlayer.SoundLocation = nextSound;
                    soundPlayer.Play();
                    nextSound = "";
                }

                // Restore the button colors after a short delay.
                if (this.updaterStopwatch.ElapsedMilliseconds > 300)
                {
                    this.btnAddPerson.BackColor = Color.Green;
                    this.btnRetrain.BackColor = Color.Green;
                    this.btnDeletePerson.BackColor = Color.Red;
                    this.btnPrevImage.BackColor = Color.Blue;
                    this.btnNextImage.BackColor = Color.Blue;
                    this.btnHelp.BackColor = Color.Blue;
                    this.updaterStopwatch.Stop();
                }
            }
            finally
            {
                updating = false;
            }
        }

        #region end_of_program

        /// <summary>
        /// When the program is closing, call the graceful exit.
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void FaceSpeakerForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The backend's exit routine runs before the form closes. Its Application.Exit closes
            // this form again, and Mono's has no guard against that, so it is not run again then.
            if (e.CloseReason != CloseReason.ApplicationExitCall)
                program.exit();
        }

        #endregion

        #region Add_person

        /// <summary>
        /// Launch the facerecognition training procedure.
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void btnAddPerson_Click(object sender, EventArgs e)
        {
            this.addPerson();
        }

        /// <summary>
        /// Function for launching the training procedure for recognizing a new person.
        /// </summary>
        private void addPerson()
        {
            this.btnAddPerson.BackColor = Color.LightGreen;
            this.updaterStopwatch.Restart();

            // An empty name is rejected. Duplicate names are checked by exact, case-sensitive key
            // match against trainedPersons.
            if (txtPersonName.Text == "")
            {
                this.outputMessage("No name entered");
            }
            else if (program.trainedPersons.ContainsKey(txtPersonName.Text))
            {
                this.outputMessage("the entered name already exists");
            }
            else
            {
                this.outputMessage("Start training");
                program.trainPerson(txtPersonName.Text);
            }

            // The name box is cleared and focus moves to the list in every case, including
            // rejected input.
            txtPersonName.Text = "";
            this.lstTrainedPersons.Focus();
        }
        #endregion

        #region Delete_Person

        /// <summary>
        /// Launch the training data deleting routine.
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void btnDeletePerson_Click(object sender, EventArgs e)
        {
            this.btnDeletePerson.BackColor = Color.Orange;
            this.updaterStopwatch.Restart();

            if (this.lstTrainedPersons.Items.Count < 1)
            {
                this.outputMessage("No trained persons.");
            }
            else if (this.lstTrainedPersons.SelectedIndex < 0)
            {
                this.outputMessage("No person selected");
            }
            else
            {
                // The list entry's text is the person's name and is used as the key for deletion.
                string name = this.lstTrainedPersons.Items[lstTrainedPersons.SelectedIndex].ToString();
                string message = "Delete all training data for " + name + "?";
                this.outputMessage(message + "press Enter to proceed, escape to cancel");
                // The spoken prompt mentions Enter and Escape because the OK and Cancel buttons
                // map to those keys.
                DialogResult result = MessageBox.Show(message, "Confirmation",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                if (result == DialogResult.OK)
                {
                    this.outputMessage("Deleting");
                    program.deletePerson(name);
                }
                else
                {
                    this.outputMessage("Cancelled");
                }
            }

            // Afterwards the first entry is selected when any remain, which refreshes the details
            // pane through SelectedIndexChanged.
            if (this.lstTrainedPersons.Items.Count > 0)
            {
                this.lstTrainedPersons.SelectedIndex = 0;
            }
        }
        #endregion

        #region Retrain

        /// <summary>
        /// Launch the add to trainingdata routine from a click on the button.
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void btnRetrain_Click(object sender, EventArgs e)
        {
            this.btnRetrain.BackColor = Color.LightGreen;
            this.updaterStopwatch.Restart();

            if (this.lstTrainedPersons.SelectedIndex < 0)
            {
                this.outputMessage("No person selected");
            }
            else
            {
                string name = this.lstTrainedPersons.Items[this.lstTrainedPersons.SelectedIndex].ToString();
                program.trainPerson(name);
            }
        }

        #endregion

        /// <summary>
        /// The current selected person.
        /// </summary>
        private Person selectedPerson;

        /// <summary>
        /// Launch the program.
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void FaceSpeakerForm_Shown(object sender, EventArgs e)
        {
            this.txtVersion.Text = Application.ProductVersion;
            this.CenterToScreen();
            // The backend loop runs on a thread-pool task so the GUI thread stays free. Anything
            // the backend calls back into, such as update, outputMessage or showCameraImage,
            // arrives off the GUI thread.
            System.Threading.Tasks.Task.Factory.StartNew(
                program.run);
        }

        #region Trained_Person_Selected

        /// <summary>
        /// Find the currently selected object and extract information about the person and display it.
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void lstTrainedPersons_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A selection index of -1, for example after the list is cleared, leaves the details
            // and image unchanged.
            if (lstTrainedPersons.SelectedIndex < 0)
            {
                return;
            }

            // The list text is used as the key into trainedPersons. Each new selection restarts
            // browsing at the first face image.
            selectedPerson = program.trainedPersons[lstTrainedPersons.Items[lstTrainedPersons.SelectedIndex].ToString()];
            string details = "name:" + selectedPerson.name + Environment.NewLine
                + "Number of trained faces: " + selectedPerson.faces.Count.ToString();
            this.txtPersonDetails.Text = details;
            imageNumber = 0;
            this.pictureBoxTrainedFace.Image = selectedPerson.faces[0].getImage();
        }
        #endregion

        /// <summary>
        /// The index for the picture currently displayed.
        /// </summary>
        private int imageNumber;

        /// <summary>
        /// Move to the next image in the list.
        /// </summary>
        /// <param name="sender">The object invoking this function.</param>
        /// <param name="e">The event parameters..</param>
        private void btnNextImage_Click(object sender, EventArgs e)
        {
            this.btnNextImage.BackColor = Color.LightBlue;
            this.updaterStopwatch.Restart();

            if (this.selectedPerson == null)
            {
                return;
            }

            // The index wraps forward. With 3 faces it steps 0, 1, 2, then back to 0.
            imageNumber++;
            if (imageNumber + 1 > selectedPerson.faces.Count)
            {
                imageNumber = 0;
            }

            this.pictureBoxTrainedFace.Image = this.selectedPerson.faces[imageNumber].getImage();
        }

        /// <summary>
        /// Show the previous image from the list.
        /// </summary>
        /// <param name="sender">The object invoking this function.</param>
        /// <param name="e">The event parameters..</param>
        private void btnPrevImage_Click(object sender, EventArgs e)
        {
            this.btnPrevImage.BackColor = Color.LightBlue;
            this.updaterStopwatch.Restart();

            if (this.selectedPerson == null)
            {
                return;
            }

            // The index wraps backward. From 0 with 3 faces it goes to 2.
            imageNumber--;
            if (imageNumber < 0)
            {
                imageNumber = this.selectedPerson.faces.Count - 1;
            }

            this.pictureBoxTrainedFace.Image = this.selectedPerson.faces[imageNumber].getImage();
        }

        /// <summary>
        /// Resize the main window event.
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void FaceSpeakerForm_Resize(object sender, EventArgs e)
        {
        }

        #region Last_Message_And_History

        /// <summary>
        /// Open the documentation.
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            this.launchDocumentation();
        }

        /// <summary>
        /// Open the documentation.
        /// </summary>
        private void launchDocumentation()
        {
            this.btnHelp.BackColor = Color.LightBlue;
            this.updaterStopwatch.Restart();
            Process.Start("http://www.help-site.example/index.php?page=softwaredocumentation");
            this.outputMessage("Opening FaceSpeaker documentation in web browser");
        }
        #endregion

        /// <summary>
        /// This method is required by the Windows Forms Designer.
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void FaceSpeakerForm_Load_1(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// This function handles changing powersaving active and inactive.
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void chkPowerSaver_CheckedChanged(object sender, EventArgs e)
        {
            // Checking the box only allows standby; the backend enters it later.
            if (chkPowerSaver.Checked)
            {
                program.useStandby = true;
            }
            else
            {
                // Standby is left before it is disabled so that the program is not left in standby
                // with no way out.
                program.leaveStandby(true);
                program.useStandby = false;
            }
        }

        #region Messages

        /// <summary>
        /// Print or pronouns the passed string.
        /// </summary>
        /// <param name="message">The output string.</param>
        public void outputMessage(string message)
        {
            // Only the latest message is kept. A message set before the GUI thread processes the
            // previous one replaces it.
            nextMessage = message;
            this.update();
        }
        #endregion

        #region Camera

        /// <summary>
        /// Shows an image in the on screen camera display.
        /// </summary>
        /// <param name="img">The image to display.</param>
        public void showCameraImage(Image img)
        {
            // A copy of the frame is stored so that the displayed bitmap is independent of the
            // caller's image; a pending copy not yet shown is released.
            Bitmap pendingImage = System.Threading.Interlocked.Exchange(ref nextCameraImage, new Bitmap(img));
            if (pendingImage != null)
                pendingImage.Dispose();
            this.update();
        }

        /// <summary>
        /// Plays a sound.
        /// </summary>
        /// <param name="name">Name of the sound.</param>
        public void playSound(string name)
        {
            // The path is built from the name, for example "facefound" becomes
            // StartupPath\sound\facefound.wav.
            string path = Application.StartupPath + "\\sound\\" + name + ".wav";
            if (!File.Exists(path))
            {
                // A missing file is reported and no sound is queued. The update still runs for any
                // other pending output.
                program.reportError("File " + path + " not found!", true);
            }
            else
            {
                nextSound = path;
            }

            this.update();
        }

        /// <summary>
        /// Gets a DefaultCamera for the program to use.
        /// </summary>
        /// <returns>The camera.</returns>
        public ICamera getCamera()
        {
            // Each call returns a new camera bound to the backend.
            return new DefaultCamera(program);
        }
        #endregion

        /// <summary>
        /// Hndles the key event on the person name text box.
        /// </summary>
        /// <param name="sender">Object invoking the event.</param>
        /// <param name="e">Event arguments.</param>
        private void txtPersonName_KeyDown(object sender, KeyEventArgs e)
        {
            // If return is pressed.
            if (e.KeyCode == Keys.Return)
            {
                // Enter in the name box submits the same way as the Add person button.
                this.addPerson();
            }
        }

        /// <summary>
        /// Handler for function keys F1 to F12.
        /// </summary>
        /// <param name="msg">The keystroke action.</param>
        /// <param name="keyData">The pressed key.</param>
        /// <returns>False if the key to be handled is not covered.</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // F1 opens help from anywhere in the form. Returning true stops the key from reaching
            // the focused control.
            if (keyData == Keys.F1)
            {
                this.launchDocumentation();
                return true;
            }

            // let the base class method handle this key event
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
