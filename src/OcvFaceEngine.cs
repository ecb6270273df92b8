/*
 * Finds faces in a picture, crops each to a 100x100 grayscale image and names it by letting a
 * Fisher and an LBPH recognizer vote. initialize, also run by stopTraining, trains the recognizers
 * on the program's trained persons. Predicted labels index Names_List, so recognizeFace can look
 * the person up by name. addFaceForPerson uses recognizeFace to decide whether a training face is
 * new, and counts adds and rejections to set program.trainingContinue.
 */
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Image = System.Drawing.Image;

namespace FaceSpeaker
{
    class OcvFaceEngine : IFaceEngine
    {
        /// <summary>
        /// Slot 0 is Fisher and slot 1 is LBPH; maxDistances uses the same indexes, giving each
        /// recognizer's threshold and its confidence divisor.
        /// </summary>
        FaceRecognizer[] recognizers = new FaceRecognizer[2];
        /// <summary>
        /// Person names in training order; a recognizer's label is an index into this list.
        /// </summary>
        List<string> Names_List = new List<string>();
        List<int> ids = new List<int>();
        double[] maxDistances = new double[2];
        FaceSpeaker program;
        int retryCount, facesAdded;
        public OcvFaceEngine(FaceSpeaker inProgram)
        {
            program = inProgram;
        }

        /// <summary>
        /// Static pool of cascade classifiers shared across engines and threads; each detection
        /// borrows one and puts it back.
        /// </summary>
        static ConcurrentQueue<CascadeClassifier> faceClassifiers = new ConcurrentQueue<CascadeClassifier>();

        public IFace getFace()
        {
            return new OcvFace();
        }

        public void initialize()
        {
            if (program.trainedPersons.Count == 0)
            {
                // With no trained persons there is no recognizer to run, so recognizeFace leaves
                // identifications with one null entry and names the face unknown.
                recognizers = new FaceRecognizer[1];
            }
            else
            {
                recognizers = getRecognizerForPersons(program.trainedPersons.Values, 700, 5000, 0.05);
            }
        }

        FaceRecognizer[] getRecognizerForPersons(IEnumerable<Person> persons, int eigenDistanceThreshold, int termCritRepetitions, double termCritBreakoff)
        {
            maxDistances[0] = 100.0;
            maxDistances[1] = 75.0;
            List<Image<Gray, byte>> trainingImages = new List<Image<Gray, byte>>();  //the training images for emguCV
            Names_List.Clear();
            ids.Clear();

            foreach (Person person in persons)
            {
                Names_List.Add(person.name);
                foreach (OcvFace optimizedFace in person.faces)
                {
                    // The label is the index of this person's name, so all of one person's faces
                    // share it; the third person's faces get label 2.
                    ids.Add(Names_List.Count - 1);
                    
                    trainingImages.Add(optimizedFace.image);
                }
            }
            var recognizers = new FaceRecognizer[2];

            // Fisher is built only with two or more persons; with one, slot 0 stays null and LBPH
            // alone votes.
            if(Names_List.Count >1)
            {
                recognizers[0] = new FisherFaceRecognizer(0, maxDistances[0]);
            }
            if (Names_List.Count > 0)
                recognizers[1] = new LBPHFaceRecognizer(1, 8, 8, 8, maxDistances[1]);

            // Both recognizers train in parallel on the same images and labels; null slots are
            // skipped.
            Parallel.ForEach(recognizers, recognizer =>
            {
                if (recognizer!= null)
                    recognizer.Train(trainingImages.ToArray(), ids.ToArray());
            });

            return recognizers;
        }

        public List<IFace> getFacesFromImage(Image inImage)
        {
            List<IFace> foundFaces = new List<IFace>();

            Bitmap bitmap = new Bitmap(inImage);
            Image<Bgr, byte> inputImage = new Image<Bgr, byte>(bitmap);
            //Convert it to Grayscale
            Image<Gray, byte> grayframe = inputImage.Convert<Gray, byte>();
            var now = program.currentTime;

            // Equalization is done in place before detection, and the crops are cut from this
            // equalized frame.
            grayframe._EqualizeHist();

            //Detect faces
            CascadeClassifier faceClassifier;

            // If the pool is empty a new classifier is added and the dequeue is tried again, so
            // the loop ends holding a classifier.
            while (!faceClassifiers.TryDequeue(out faceClassifier))
            {
                faceClassifiers.Enqueue(new CascadeClassifier(Path.Combine(Application.StartupPath, "Cascades//haarcascade_frontalface_alt.xml")));
            }
            Rectangle[] facesDetected = faceClassifier.DetectMultiScale(grayframe,
                1.2,
                4,
                new Size(50, 50),
                Size.Empty
                );

            faceClassifiers.Enqueue(faceClassifier);

            for (int i = 0; i < facesDetected.Length; i++)
            {
                //This will focus in on the face from the haar results its not perfect but it will remove a majoriy
                //of the background noise
                facesDetected[i].X += (int)(facesDetected[i].Height * 0.15);
                facesDetected[i].Y += (int)(facesDetected[i].Width * 0.22);
                facesDetected[i].Height -= (int)(facesDetected[i].Height * 0.3);
                facesDetected[i].Width -= (int)(facesDetected[i].Width * 0.35);
                OcvFace foundFace = new OcvFace();
                // Each crop is resized to 100x100, so every face this method returns has the same
                // size.
                foundFace.image = grayframe.Copy(facesDetected[i]).Resize(100, 100, INTER.CV_INTER_CUBIC);
                foundFaces.Add(foundFace);
            }
            bitmap.Dispose();
            inputImage.Dispose();
            grayframe.Dispose();

            return foundFaces;
        }

        public void recognizeFace(IFace inFace)
        {
            OcvFace face = (OcvFace)inFace;
            face.identifications = new Person[recognizers.Length];
            var candidateConfidence = new Dictionary<Person, double>();

            Parallel.For(0, recognizers.Length, (int i) =>
            {
                if (recognizers[i] != null)
                {
                    Person identification = Person.unknown;
                    double confidence = 1;
                    var result = recognizers[i].Predict(face.image);
                    if (result.Label >= 0)
                    {
                        identification = program.trainedPersons[Names_List[result.Label]];
                        // Confidence starts at 1 and adds how far the distance falls below the
                        // threshold: an LBPH distance of 30 gives 1 + (75 - 30) / 75 = 1.6.
                        confidence += ((maxDistances[i] - result.Distance) / maxDistances[i]);
                    }
                    face.identifications[i] = identification;

                    // Recognizers run in parallel, so the shared tally is locked; recognizers that
                    // name the same person add their confidences together.
                    lock (candidateConfidence)
                    {
                        if (!candidateConfidence.ContainsKey(identification))
                        {
                            candidateConfidence.Add(identification, confidence);
                        }
                        else
                        {
                            candidateConfidence[identification] += confidence;
                        }
                    }
                }

            });
            // With no recognizer to vote the face is unknown, as when a single method names no
            // one.
            if (candidateConfidence.Count == 0)
                candidateConfidence.Add(Person.unknown, 1);
            foreach (KeyValuePair<Person, double> keyPair in candidateConfidence)
            {
                // Picks the candidate with the highest summed confidence; on a tie the first one
                // seen is kept.
                if (face.identification == null || face.identificationConfidence < keyPair.Value)
                {
                    face.identification = keyPair.Key;
                    face.identificationConfidence = keyPair.Value;
                }
            }

            // One candidate means every voting recognizer agreed, so the score is doubled: two
            // votes of 1.6 sum to 3.2 and become 6.4.
            if (candidateConfidence.Count == 1)
                face.identificationConfidence *= 2;
        }

        public void startTraining()
        {
            facesAdded = 0;
            retryCount = 0;
        }

        public void stopTraining()
        {
            // Rebuilding the recognizers makes faces added during training take effect.
            initialize();
        }

        public bool addFaceForPerson(IFace inFace, Person inPerson)
        {
            bool actuallyAdded = false;
            OcvFace face = (OcvFace)inFace;

            bool shouldAdd = false;

            // For a known person the face is kept only if some identification is null or names
            // someone else; a new person keeps every face.
            if (program.trainedPersons.ContainsValue(inPerson))
            {
                recognizeFace(face);
                foreach (Person id in face.identifications)
                {
                    if (id == null || id != inPerson)
                    {
                        shouldAdd = true;
                    }
                }
            }
            else
            {
                shouldAdd = true;
            }

            if (shouldAdd)
            {

                inPerson.faces.Add(inFace);
                facesAdded++;
                retryCount = 0;
                actuallyAdded = true;
            }

            else
            {
                retryCount++;
            }
            // Training stops after five rejections in a row or twenty added faces.
            if (retryCount == 5 || facesAdded == 20)
            {
                program.trainingContinue = false;
            }

            // For the unknown person this overrides the stop above until 200 faces have been
            // added.
            if(inPerson == Person.unknown && facesAdded <200)
            {
                program.trainingContinue = true;
            }
            return actuallyAdded;
        }
    }
}
