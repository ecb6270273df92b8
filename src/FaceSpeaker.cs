using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Speech.Synthesis;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Linq;

namespace FaceSpeaker
{
	public delegate void NewFrameEventHandler(object sender, EventArgs e);
	
    /// <summary>
    /// Owns the capture-to-recognition pipeline: frames are queued per camera image, processed on
    /// pool tasks, kept for about four seconds and then voted on to name who is in view.
    /// </summary>
    public class FaceSpeaker: IProgram
    {
        private ConcurrentQueue<Frame> framesToProcess = new ConcurrentQueue<Frame>();
        /// <summary>
        /// Keyed by frame id so the oldest frame is always first; pruning in processFrame depends
        /// on ids growing with capture time.
        /// </summary>
        private SortedDictionary<int, Frame> recentFrames = new SortedDictionary<int, Frame>();
        public double approximateFramesPerSecond = 0;
		
		private NewFrameEventHandler newFrameHandlers;
		public event NewFrameEventHandler newFrame
		{
			add
			{
				// Lock-free add: retry the combine until no other thread has swapped the handler
				// list in between.
				NewFrameEventHandler current = this.newFrameHandlers;
				NewFrameEventHandler expected;
				do
				{
					expected = current;
					NewFrameEventHandler combined = (NewFrameEventHandler)Delegate.Combine(expected, value);
					current = Interlocked.CompareExchange<NewFrameEventHandler>(ref this.newFrameHandlers, combined, expected);
				}while (current != expected);
			}
			remove
			{
				// Same compare-and-swap loop as add, so concurrent unsubscribes never lose a
				// change.
				NewFrameEventHandler current = this.newFrameHandlers;
				NewFrameEventHandler expected;
				do
				{
					expected = current;
					NewFrameEventHandler remaining = (NewFrameEventHandler)Delegate.Remove(expected, value);
					current = Interlocked.CompareExchange<NewFrameEventHandler>(ref this.newFrameHandlers, remaining, expected);
				}while (current != expected);
			}
		}
		public virtual void onNewFrame()
		{
			// The field is read twice, so a handler removed between the check and the call can
			// still leave it null.
			if (this.newFrameHandlers != null)
			{
				this.newFrameHandlers(this, EventArgs.Empty);
			}
		}


        public Configuration configuration = new Configuration();

		public FaceSpeaker(IUserInterface inUI)
        {
			runningTimeStopwatch.Start();
			ui = inUI;

            faceEngine = new OcvFaceEngine(this);
			camera = new DefaultCamera(this);
			trainedPersons = new Dictionary<string, Person>();
        }

		public Dictionary<string, Person> trainedPersons { get; set; }

		private Stopwatch runningTimeStopwatch = new Stopwatch();

		//this function returs the current time in ms since the start of the process (the running time stopwatch is started on FaceSpekaer construction).
		//we do not want to call system.currenttimemillis.
		public long currentTime { get { return runningTimeStopwatch.ElapsedMilliseconds; } }

        //stopwatch that records the time since the last frame with face in it.
        private Stopwatch standbyStopwatch = new Stopwatch();

        public int numFaceEngines
        {
            get
            {
                return Convert.ToInt32(configuration["NumberOfFaceEngines"]);
            }
            set
            {
                configuration["NumberOfFaceEngines"] = value.ToString();
            }
        }
		public bool trainingContinue = true;

		private Stopwatch trainingStopwatch = new Stopwatch();
		private ProgramState prevProgramState;
		private int oldFPS;
		public ProgramState programState;
		public IFaceEngine faceEngine;
		private IUserInterface ui;
		private ICamera camera;
		public DataEngine dataEngine;
		public Person trainingPerson;
		//indicates whether to use standby or not.
		public bool useStandby = true;
		private long timeLastFrameRateDecrease;
		private long timeLastFrameRateIncrease;

		public void onNewImage(System.Drawing.Image inImage)
		{
			Bitmap image = new Bitmap(inImage);
			Frame frame = new Frame(this, image);

			// showCameraImage keeps a copy of its own.
			ui.showCameraImage(image);
			// Subscribers are notified on a pool task so the camera callback returns without
			// waiting for them.
			Task.Factory.StartNew(onNewFrame);
			//queue frame so we can process it in another thread (don't do it in here else we block the camera capturing).
			this.framesToProcess.Enqueue(frame);

			// One processing task is started per image, and each dequeues whatever frame is
			// oldest, not necessarily this one.
			if (this.programState == ProgramState.Recognizing ||
				this.programState == ProgramState.Standby)
			{
				Task.Factory.StartNew(this.processFrame);
			}
			else if (this.programState == ProgramState.Training)
			{
				Task.Factory.StartNew(this.processFrameTraining);
			}
		}

		/// <summary>
		/// Grabs the first frame of the queue and processes it.
		/// Decides whether the program goes into standby.
		/// If frames are processed too late, it will lower the camera's framerate, otherwise it raises it again.
		/// </summary>
		public void processFrame()
		{
			Frame frame;
			if (!this.framesToProcess.TryDequeue(out frame)) return;

			List<IFace> faces = null;
			// Frames older than 500 ms are not analysed, which lets a backlog drain instead of
			// growing; they are still stored below with no faces.
			if (frame.timeCaptured > this.currentTime - 500)
			{
                faces = this.faceEngine.getFacesFromImage(frame.image);
				if (faces.Count > 0)
				{
					this.leaveStandby();
				}
			    Parallel.ForEach(faces, f =>
			    {
			        this.faceEngine.recognizeFace(f);
			    });
			}

            // No face for over five seconds sends the program to standby; leaveStandby restarts
            // this stopwatch whenever a face is found.
            if ( this.standbyStopwatch.ElapsedMilliseconds > 5000)
            {
                this.enterStandby();
            }

			if (faces != null)
				frame.faces = faces.ToArray();

			lock (this.recentFrames)
			{
				this.recentFrames.Add(frame.id, frame);
				// Drops frames captured more than 4000 ms ago, so getIdentifiedPersons only ever
				// sees about the last four seconds.
				while (this.recentFrames.Count > 0 && this.recentFrames[this.recentFrames.Keys.First()].timeCaptured < this.currentTime - 4000)
				{
					this.recentFrames[this.recentFrames.Keys.First()].image.Dispose();
					this.recentFrames.Remove(this.recentFrames.Keys.First());
				}
			}

			if (this.programState != ProgramState.Standby)
			{
				lock (this.standbyStopwatch)
				{
					// A late frame means processing lags, so the rate drops by one, at most once
					// per second and never below 4; otherwise it climbs back by one, up to 30.
					if (frame.timeCaptured < this.currentTime - 500)
					{
						if (this.timeLastFrameRateDecrease < this.currentTime - 1000 && this.camera.targetFPS > 4)
						{
							this.camera.targetFPS--;
							this.timeLastFrameRateDecrease = this.currentTime;
						}
					}
					else
					{
						if (this.timeLastFrameRateIncrease < this.currentTime - 1000 && this.camera.targetFPS < 30)
						{
							this.timeLastFrameRateIncrease = this.currentTime;
							this.camera.targetFPS++;
						}
					}
				}
			}
		}

		/// <summary>
		/// Weights each face's confidence by the time gap before its frame over the last 1500 ms
		/// and returns the person with the highest total. For example, a gap of 200 ms and
		/// confidence 0.8 add 160. The first frame's gap counts from the start of the 1500 ms.
		/// </summary>
		public Person getIdentifiedPersons()
		{
			long minTime = this.currentTime - 1500;
			var identities = new Dictionary<Person, double>();
			long prevTime = minTime;
			lock (this.recentFrames)
			{
				foreach (var frame in this.recentFrames.Values)
				{
					if (frame.timeCaptured >= minTime)
					{
						double time = frame.timeCaptured - prevTime;

						if (frame.faces == null || frame.faces.Length == 0)
						{
							if (identities.ContainsKey(Person.Nobody))
							{
								identities[Person.Nobody] += time;
							}
							else
							{
								identities.Add(Person.Nobody, time);
							}
						}

						prevTime = frame.timeCaptured;

						foreach (var face in frame.faces ?? new IFace[0])
						{
							var pers = face.identification;
							double iden = time * face.identificationConfidence;
							if (identities.ContainsKey(pers))
							{
								identities[pers] += iden;
							}
							else
							{
								identities.Add(pers, iden);
							}
						}
					}
				}
			}
			
			var mostProbable = Person.Nobody;
			double bestScore = 0;

			foreach (var ident in identities)
			{
				// With >= a later entry wins ties, and an all-zero score still picks something
				// from the dictionary.
				if (ident.Value >= bestScore)
				{
					mostProbable = ident.Key;
					bestScore = ident.Value;
				}
			}

			if (identities.ContainsKey(Person.unknown))
			{
				// Unknown wins unless the best person scores at least 90% of unknown's total. For
				// example, a best of 80 against unknown's 100 gives unknown.
				if (identities[mostProbable] < 0.9 * identities[Person.unknown])
					mostProbable = Person.unknown;
			}

			Console.WriteLine(mostProbable.name + " " + bestScore.ToString());
			return mostProbable;
		}

        /**
         * Called from GUI 
         */
        public void trainPerson(string name)
        {
			// Shares its lock with processFrameTraining so a frame is never trained while the
			// training person is being set up.
			lock (this.trainingStopwatch)
			{
				this.leaveStandby();
				this.oldFPS = this.camera.targetFPS;
				// Training runs at a fixed 10 fps; the previous rate is kept in oldFPS, which
				// enterStandby also writes.
				this.camera.targetFPS = 10;
				this.trainingStopwatch.Restart();

				if (this.trainedPersons.ContainsKey(name))
				{
					this.trainingPerson = this.trainedPersons[name];
				}
				else
				{
					this.trainingPerson = new Person(name);
				}

				this.faceEngine.startTraining();
				ui.outputMessage("start training, ensure the person to be added is looking at the camera.");
				this.prevProgramState = this.programState;
				this.programState = ProgramState.Training;
			}
        }

        /**
         * Called from onNewImage in place of processFrame while training.
         * 
         * Will train a face for a person if it is the only face in the frame.
         */
        public void processFrameTraining()
		{
			lock (this.trainingStopwatch)
			{
				// Only the newest frame is used; older queued frames are thrown away so training
				// sees no delay.
				var frame = this.clearFramesToProcess();
				if (frame == null) return;//no frame right now, return

				var faces = this.faceEngine.getFacesFromImage(frame.image);
				frame.image.Dispose();
				if (faces.Count() > 1)
				{
					ui.outputMessage("more than one face in front of camera or bad image quality!");
				}
				else if (faces.Count() == 1)
				{
					// The stopwatch restarts whenever exactly one face is seen, saved or not, so
					// the waiting prompt only comes after five seconds with no face.
					bool saved = this.faceEngine.addFaceForPerson(faces.First<IFace>(), this.trainingPerson);
					if (saved)
						ui.playSound("click");
					//start new period of listening for outputs
					this.trainingStopwatch.Restart();
				}
				else
				{
					//no face
					if (this.trainingStopwatch.ElapsedMilliseconds > 5000)
					{
						ui.playSound("waiting");
						ui.outputMessage("waiting, ensure the person to be added is looking at the camera");
						this.trainingStopwatch.Restart();
					}
				}

				// trainingContinue is set false from outside to end training; it is reset to true
				// so the next session starts running.
				if (!this.trainingContinue)
				{
					// Initializing keeps indicateProgress playing its sound until the state is
					// restored below.
					this.programState = ProgramState.Initializing;
					Task.Factory.StartNew(this.indicateProgress);
					ui.outputMessage("Done! Retraining face engine.");

					this.dataEngine.savePerson(this.trainingPerson);
					this.faceEngine.stopTraining();
					this.trainingContinue = true;
					this.clearFramesToProcess()?.image.Dispose();
					this.programState = this.prevProgramState;
					this.trainingStopwatch.Stop();
					ui.playSound("done");
				}
			}
		}

		/// <summary>
		/// Clear the queue of frames to process. Use this for training because we are training off the most recent frames!! (no extra delay).
		/// </summary>
		/// <returns>Returns last frame.</returns>
		private Frame clearFramesToProcess()
		{
			Frame frame = null;
			// Returns null when the queue was empty; a failed dequeue also sets frame to null. The
			// frames passed over release their images.
			while (this.framesToProcess.Count != 0)
			{
				if (frame != null)
					frame.image.Dispose();
				this.framesToProcess.TryDequeue(out frame);
			}

			return frame;
		}

		/// <summary>
		/// Delete the person with name name from the database.
		/// Restarts the application since we need to exit training (because the next frame would crash the app!!).
		/// After restarting the program, the person has been deleted.
		/// </summary>
		/// <param name="name">Name of person to delete. Must be trained, so part of the dictionary.</param>
		public void deletePerson(string name)
		{
			this.programState = ProgramState.Initializing;
			// Throws if name is not in trainedPersons.
			this.dataEngine.deletePerson(this.trainedPersons[name]);
			//run() itself will reinitialize faceengine and retrain all people.
			//run() will also load all persons......
			this.trainedPersons.Remove(name);
			this.run();
		}

		/// <summary>
		/// Enter standby mode: process images with less fps. We do not need realtime when nothing is happening....
		/// </summary>
		public void enterStandby(bool locked = false)
		{
			if (useStandby && this.programState != ProgramState.Standby)
			{
				// lockedStandby is set before the state check, so a locked request still marks the
				// lock even if the program is not recognising.
				lockedStandby = locked;
				lock (this.standbyStopwatch)
				{
					if (this.programState == ProgramState.Recognizing)
					{
						this.programState = ProgramState.Standby;
						this.oldFPS = this.camera.targetFPS;
						this.camera.targetFPS = 4;
					}
				}
			}
		}
		
		bool lockedStandby = false;

		/// <summary>
		/// Leave standby mode: process images with much higher fps (because busy)
		/// </summary>
		public void leaveStandby(bool unlock = false)
		{
			if (useStandby && this.programState == ProgramState.Standby)
			{
				if (unlock || !lockedStandby)
				{
					lock (this.standbyStopwatch)
					{
						// Checked again inside the lock because another task may have left standby
						// after the first check.
						if (this.programState == ProgramState.Standby)
						{
							//note, unlock before we leave standby because if we press the button to enter standby,
							//we would still be holding the lock since leavestandby would be the first call we make.
							if (unlock)
								this.lockedStandby = false;
							this.camera.targetFPS = this.oldFPS;
							this.programState = ProgramState.Recognizing;
						}
					}
				}
            }

            // Runs on every call, even outside standby, so each detected face postpones the next
            // standby by five seconds.
            this.standbyStopwatch.Restart();
		}

		public void run()
		{
			//don't care if we take too long with the GUI.
			Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.BelowNormal;
			Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;

			//processing indication in start thread.
		    Task.Factory.StartNew(this.indicateProgress);
			this.ui.outputMessage("loading data");
			this.dataEngine = new DataEngine(this);
			this.dataEngine.loadPersons();
			this.ui.outputMessage("initializing face engine");
			this.faceEngine.initialize();
			this.ui.outputMessage("starting camera");
			this.startCapturing();
			this.ui.playSound("done");
			this.standbyStopwatch.Start();
		}

		private void indicateProgress()
		{
			// Plays a sound every three seconds while loading, ending as soon as the state leaves
			// Initializing.
			while (this.programState == ProgramState.Initializing)
			{
				this.ui.playSound("processing");
				Thread.Sleep(3000);
			}
		}
	
        public void exit()
        {
            if (this.camera != null)
                this.camera.stop();
            Application.Exit();
        }

        private void startCapturing()
        {
            this.leaveStandby();
            this.camera.start();
            this.programState = ProgramState.Recognizing;
            // Frames queued while initializing had no task started for them; left queued they
            // would keep every later task on a frame too old to analyse.
            this.clearFramesToProcess()?.image.Dispose();
        }
        private void stopCapturing()
        {
            this.leaveStandby();
            this.camera.stop();
            this.programState = ProgramState.Initializing;
        }

        public void reportError(string error, bool fatal = true)
		{
			// fatal is not read; every error stops capture and exits.
			this.stopCapturing();
			MessageBox.Show(error);
			this.exit();
		}
	}
}
