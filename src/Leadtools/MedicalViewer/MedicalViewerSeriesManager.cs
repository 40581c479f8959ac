/*
 * Groups DICOM-style image records into series stacks and localizer images, and orders each stack
 * for display or 3D use. Sort keeps only images that share the first image's frame of reference
 * and loads each image's position, echo number, sequence name and acquisition time into parallel
 * lists. These lists must stay index-aligned with the working list. Sort then flags images that
 * have no orientation or sequence partner as localizers and removes them from every list. Next it
 * hands off to SortImages, or goes straight to SendLoadedImage when the reference image has no
 * orientation. SortImages orders the images, derives a slice spacing, and SendLoadedImage builds
 * one stack per combination of orientation, repetition, echo and sequence. Each Sort call replaces
 * the results that Stacks and Localizers expose.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Leadtools;
using System.Security.Permissions;
using Leadtools.Annotations.Automation;

namespace Leadtools.MedicalViewer
{
   public class MedicalViewerSeriesManager
   {
      #region Member Variables
      /// <summary>
      /// Result stacks filled by SendLoadedImage; Sort replaces this with a new list on every call.
      /// </summary>
      private List<MedicalViewerSeriesStack> _stacks;
      /// <summary>
      /// Images that Sort set apart as localizers, each wrapping one image of the working list.
      /// </summary>
      private List<MedicalViewerSeriesLocalizer> _localizers;
      private MedicalViewerSortCriteria _sortCriteria;
      private MedicalViewerSortSeparationCriteria _seperationCriteria;
      /// <summary>
      /// Holds one null entry per kept image. Only its Count and its slot order matter, and it is
      /// swapped in step with the other parallel lists.
      /// </summary>
      private List<RasterImage> _imagesSeries;
      /// <summary>
      /// Positions of the kept images, index-aligned with _echoNumber, _sequenceNames,
      /// _acquisitionTime and the working list in Sort.
      /// </summary>
      private List<Point3D> _imagePosition;
      private List<int> _echoNumber;
      private List<string> _sequenceNames;
      private List<DateTime> _acquisitionTime;
      /// <summary>
      /// Z coordinates kept in ascending order by AddValueToArray as the images are read.
      /// </summary>
      private double[] sliceLocationArray;
      /// <summary>
      /// Scratch X, Y and Z of the image being read; it is reused for every image.
      /// </summary>
      private double[] positionArray;
      private string[] orientationArray;
      /// <summary>
      /// One flag per image of the working list; true marks a localizer.
      /// </summary>
      private bool[] localizerArray;
      /// <summary>
      /// Maps a slot of localizerArray back to the image's index in the working list.
      /// </summary>
      private int[] localizerPosition;
      private List<String> _imagesPath;
      #endregion

      /// <summary>
      /// Stacks and Localizers return null until the first Sort call creates them.
      /// </summary>
      public MedicalViewerSeriesManager ()
      {
      }

      #region Properties

      public List<MedicalViewerSeriesStack> Stacks
      {
         get
         {
            return _stacks;
         }
      }


      public List<MedicalViewerSeriesLocalizer> Localizers
      {
         get
         {
            return _localizers;
         }
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Sort the list of MedicalViewerImageData based on the sort criteria.
      /// </summary>
      /// <param name="inputList">The list of objects.</param>
      /// <param name="sortCriteria">The required sort criteria.</param>
      /// <param name="seperateCriteria">Conditions by which seperate stacks should be created. </param>
      public bool Sort(List<MedicalViewerImageData> inputList, MedicalViewerSortCriteria sortCriteria,
      MedicalViewerSortSeparationCriteria seperateCriteria)
      {
         int counter;
         Boolean success = true;
         List<MedicalViewerImageData> list;
         int count;
         int stackCounter, arrayCounter, position;

         // Sorting swaps items in place, so a copy is taken to leave the caller's list in its
         // original order. It holds the images of the first image's frame of reference only, so
         // that an index into it and into the parallel lists below is the same image.
         list = inputList.FindAll(image => image.FrameOfReferenceUID == inputList[0].FrameOfReferenceUID);

         // count is the size of the filtered list. An empty input gives count 0: every loop is
         // skipped and Sort returns true with empty Stacks and Localizers.
         count = list.Count;
         _stacks = new List<MedicalViewerSeriesStack>();
         _localizers = new List<MedicalViewerSeriesLocalizer>();
         _imagesSeries = new List<RasterImage>();
         _echoNumber = new List<int>();
         _sequenceNames = new List<string>();
         _acquisitionTime = new List<DateTime>();
         _sortCriteria = sortCriteria;
         _seperationCriteria = seperateCriteria;
         // Sized to count because AddValueToArray writes up to slot number, and number grows to
         // count - 1.
         sliceLocationArray = new double[count];
         positionArray = new double[3];
         orientationArray = new string[count];
         localizerArray = new bool[count];
         localizerPosition = new int[count];
         _imagePosition = new List<Point3D>();

         int number;
         string frameOfReferenceUID = "";
         Point3D SecondPosition;
         Point3D FirstPosition;
         double[] orientation;
         Point2D PixelSpacing;
         number = 0;
         // Index into list of the reference image whose pixel spacing and orientation are used for
         // the sort. It starts at 0, and the loop below changes it only when it is -1.
         int localizerPositionCount = 0;

         if (count > 0)
         {
            frameOfReferenceUID = list[0].FrameOfReferenceUID;
            // The first image starts flagged; isLocalizer clears the flag when a later image
            // shares its orientation.
            localizerArray[0] = true;
         }

         // build Image Position in Point3D
         for (counter = 0; counter < count; counter++)
         {
            // Filled before isLocalizer runs, because isLocalizer compares this entry with the
            // earlier ones.
            orientationArray[counter] = list[counter].ImageOrientation;
            // check for frameUID is the same
            if (frameOfReferenceUID == list[counter].FrameOfReferenceUID)
            {
               // Every image of list passed the same frame-of-reference filter, so number always
               // equals counter here and localizerPosition[n] is n.
               positionArray[0] = list[counter].ImagePosition.X;
               positionArray[1] = list[counter].ImagePosition.Y;
               positionArray[2] = list[counter].ImagePosition.Z;
               // Inserts Z into the ascending prefix and returns its slot; Z values 5, 1, 3 give
               // slots 0, 0 and 1, leaving 1, 3, 5.
               position = AddValueToArray(positionArray[2], sliceLocationArray, number, positionArray);
               localizerPosition[number] = counter;
               // isLocalizer flags this image, then clears both flags when an earlier image has
               // the same orientation. With Orientation separation off every comparison matches,
               // so with two or more images none stays flagged by this pass.
               if (!isLocalizer(orientationArray, localizerArray, number))
               {
                  if (localizerPositionCount == -1)
                     localizerPositionCount = position;
               }

               Point3D point = new Point3D((float)positionArray[0], (float)positionArray[1], (float)positionArray[2]);
               _imagePosition.Add(point);
               // Adds a null slot so that _imagesSeries grows in step with the other lists.
               _imagesSeries.Add(null);
               number++;
               _echoNumber.Add(list[counter].EchoNumber);
               _sequenceNames.Add(list[counter].SequenceName);
               _acquisitionTime.Add(list[counter].AcquisitionTime);
            }
         }

         // an image without a matching image of the same sequence is a localizer
         bool separateBySequenceName = ((_seperationCriteria & MedicalViewerSortSeparationCriteria.SequenceName) != 0);
         // This is a second pass. An image becomes a localizer when no other non-localizer image
         // exists, and with SequenceName separation that other image must also have the same
         // sequence name. Every image of list passed the frame-of-reference check, so
         // _sequenceNames holds count entries.
         for (int primary = 0; primary < count; primary++)
         {
            bool found = false;
            for (int loop = 0; loop < count; loop++)
            {
               // Flags set earlier in this same pass count here, so order matters. With
               // SequenceName separation, one orientation and names x, y, image 0 finds no other x
               // and becomes a localizer; image 1 then finds only that localizer, so both become
               // localizers.
               if (loop != primary && localizerArray[loop] == false)
               {
                  if (separateBySequenceName && _sequenceNames[loop] != _sequenceNames[primary])
                     continue;
                  found = true;
                  break;
               }
            }
            // A single image never finds a partner, so a one-image series always ends up as a
            // localizer and produces no stack.
            if (!found)
               localizerArray[primary] = true;
         }

         int[] localizerIndices = new int[count];
         int index = 0;
         int first = -1;
         int second = -1;

         // Collects localizer indices in ascending order, which the removal loop below depends on.
         for (arrayCounter = 0; arrayCounter < count; arrayCounter++)
         {
            if (localizerArray[arrayCounter] == true)
            {
               localizerIndices[index] = arrayCounter;
               index++;
            }
            else
            {
               if (first == -1)
                  first = arrayCounter;
               else if (second == -1)
                  second = arrayCounter;
            }

         }

         int removed = 0;
         for (arrayCounter = 0; arrayCounter < index; arrayCounter++)
         {
            // Removing the last remaining entry empties only _imagesSeries. Its Count of 0 then
            // makes the sort step below skip.
            if (_imagesSeries.Count != 1)
            {
               // The indices in localizerIndices are ascending, and each earlier RemoveAt shifts later items
               // left by one. Subtracting removed keeps the target right. For example, removing
               // indices 1 and 3 removes 1 and then 2.
               _imagePosition.RemoveAt(localizerIndices[arrayCounter] - removed);
               _imagesSeries.RemoveAt(localizerIndices[arrayCounter] - removed);
               _echoNumber.RemoveAt(localizerIndices[arrayCounter] - removed);
               _sequenceNames.RemoveAt(localizerIndices[arrayCounter] - removed);
               _acquisitionTime.RemoveAt(localizerIndices[arrayCounter] - removed);

               removed++;
            }
            else
            {
               _imagesSeries.Clear();
            }
         }

         // The range covers any _imagePosition entries beyond _imagesSeries.Count; it is empty
         // when both lists were shrunk together above.
         if (_imagesSeries.Count != 0)   // Initial start so if we do not have to remove anything skip this code other wise we get a exceptions
            _imagePosition.RemoveRange(_imagesSeries.Count, _imagePosition.Count - _imagesSeries.Count);


         // Runs before list.RemoveAll below, so localizerPosition still indexes list in its
         // filtered order.
         for (stackCounter = 0; stackCounter < number; stackCounter++)
         {
            if (localizerArray[stackCounter])
            {
               position = localizerPosition[stackCounter];
               if (position != -1)
               {
                  MedicalViewerSeriesLocalizer localizer = new MedicalViewerSeriesLocalizer(list[position]);
                  localizer.Criteria = MedicalViewerSortSeparationCriteria.Orientation;
                  _localizers.Add(localizer);
               }
            }
         }
         // The localizers leave list too, so it stays index-aligned with the parallel lists.
         list.RemoveAll(image => _localizers.Exists(localizer => localizer.ImageData == image));

         // Proceeds only when at least one non-localizer image is left;
         // list[localizerPositionCount] is the reference image for spacing and orientation.
         if (_imagesSeries.Count != 0 && localizerPositionCount != -1)
         {
            PixelSpacing = list[localizerPositionCount].PixelSpacing;

            orientation = new double[6];
            // translate orientation from string to double format
            if (list[localizerPositionCount].ImageOrientation != null)
            {
               // Expects at least six backslash-separated numbers. The en-US culture makes '.' the
               // decimal separator whatever the thread culture is.
               string[] split = list[localizerPositionCount].ImageOrientation.Split("\\".ToCharArray());

               CultureInfo culture = new CultureInfo("en-US", false);
               for (counter = 0; counter < 6; counter++)
               {
                  orientation[counter] = double.Parse(split[counter], culture);
               }
            }

            // With no orientation the images are not reordered. They go to SendLoadedImage in
            // their current order with zero spacing and a null instance list, so no repetition
            // split happens.
            if (count != 0 && list[localizerPositionCount].ImageOrientation == null)
            {
               PixelSpacing = new Point2D(0.0, 0.0);
               SecondPosition = list[localizerPositionCount].ImagePosition;
               FirstPosition = list[localizerPositionCount].ImagePosition;
               SendLoadedImage(list, list.Count, FirstPosition, SecondPosition, PixelSpacing, null);
            }
            else
            {
               success = SortImages(list, _imagesSeries, _imagePosition, orientation, PixelSpacing);
            }
         }

         return success;
      }

      /// <summary>
      /// Sort the list of MedicalViewerImageData based on the our default sort criteria.
      /// </summary>
      /// <param name="inputList">The list of objects.</param>
      /// <param name="sortCriteria">The required sort criteria.</param>
      public bool Sort(List<MedicalViewerImageData> inputList, MedicalViewerSortCriteria sortCriteria)
      {
         // Uses all four separation flags with the given sort criteria.
         return Sort(inputList, sortCriteria, MedicalViewerSortSeparationCriteria.Orientation |
                                              MedicalViewerSortSeparationCriteria.DuplicateInstanceNumber |
                                              MedicalViewerSortSeparationCriteria.SequenceName |
                                              MedicalViewerSortSeparationCriteria.EchoNumber);
      }
      /// <summary>
      /// Sort the list of MedicalViewerImageData based on the our default sort criteria.
      /// </summary>
      /// <param name="inputList">The list of objects.</param>
      public bool Sort(List<MedicalViewerImageData> inputList)
      {
         // Uses SortFor3D and all four separation flags.
         return Sort(inputList, MedicalViewerSortCriteria.SortFor3D, MedicalViewerSortSeparationCriteria.Orientation |
                                               MedicalViewerSortSeparationCriteria.DuplicateInstanceNumber |
                                               MedicalViewerSortSeparationCriteria.SequenceName |
                                               MedicalViewerSortSeparationCriteria.EchoNumber);
      }
      #endregion

      /// <summary>
      /// Marks the image as a localizer unless a previous image has the same orientation.
      /// </summary>
      private bool isLocalizer(string[] orientationArray, bool[] localizerArray, int arrayCounter)
      {
         // Searches backward and stops at the first earlier image with an equal orientation. For
         // orientations A, B, A, image 2 matches image 0 and clears both flags, while image 1
         // stays a localizer.
         string currentOrientation = orientationArray[arrayCounter];
         localizerArray[arrayCounter] = true;
         for (int counter = arrayCounter - 1; counter >= 0; counter--)
         {
            if (OrientationValuesAreEqual(orientationArray[counter], currentOrientation))
            {
               localizerArray[counter] = false;
               localizerArray[arrayCounter] = false;
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// generate the array that will be used for sorting the images.
      /// </summary>
      private void CreateSortingArray(List<Point3D> position, double[] orient, int frameCount, double[] sortedArray)
      {
         double[] nvect = new double[3];
         int counter;
         double dtmp, xtmp, ytmp, ztmp, ipp;

         // ComputeCrossProduct
         nvect[0] = orient[4] * orient[2] - orient[5] * orient[1];
         nvect[1] = orient[5] * orient[0] - orient[3] * orient[2];
         nvect[2] = orient[3] * orient[1] - orient[4] * orient[0];
         ytmp = nvect[1]; xtmp = nvect[0]; ztmp = nvect[2];

         // NormalizeDouble
         dtmp = xtmp * xtmp + ytmp * ytmp + ztmp * ztmp;
         // A near-zero normal, such as an all-zero orientation, has squared length under 0.001 and
         // throws before any division.
         if (dtmp < 0.001f)
         {
            throw new Exception("Invalid orientation values");
         }
         dtmp = System.Math.Sqrt(dtmp);
         nvect[0] = nvect[0] / dtmp; nvect[1] = nvect[1] / dtmp; nvect[2] = nvect[2] / dtmp;

         for (counter = 0; counter < frameCount; counter++)
         {
            Point3D pt = position[counter];
            // Each sort key is the dot product of the image position with the unit normal, which
            // is its distance along the slice direction.
            ipp = pt.X * nvect[0];
            ipp += pt.Y * nvect[1];

            ipp += pt.Z * nvect[2];
            sortedArray[counter] = ipp;
         }
      }


      /// <summary>
      /// The method that eventually determines the order of the images for the three-dimensional operations
      /// </summary>
      private Boolean SortImages(List<MedicalViewerImageData> list, List<RasterImage> imageSeries, List<Point3D> position, double[] orientation, Point2D pixelSpacing)
      {
         double[] ordering; 
         double outOfOrder;
         float temp;
         int counter, counter1;
         int[] map;
         Point3D SecondPosition;
         bool firstLocalizer;
         Point3D FirstPosition;

         // Built before any sorting. Map entries are then swapped with the images, so each image
         // keeps its repetition number.
         map = CreateMappingList(list);
         // bubble sort
         for (int bubble = 0; bubble < position.Count; bubble++)
         {
            // Bubble sort by acquisition time, or by instance number for every other criteria
            // including SortFor3D. Each swap must move every parallel list and map together, or
            // images would pick up another image's echo, name or position.
            for (counter = 0; counter < position.Count - 1; counter++)
            {
               if (_sortCriteria == MedicalViewerSortCriteria.AcquisitionTime)
               {
                  outOfOrder = (list[counter].AcquisitionTime > list[counter + 1].AcquisitionTime) ? 1 : 0;
               }
               else
               {
                  outOfOrder = (list[counter].InstanceNumber > list[counter + 1].InstanceNumber ? 1 : 0);
               }
               if (outOfOrder != 0)
               {
                  MedicalViewerImageData templist = list[counter];
                  list[counter] = list[counter + 1];
                  list[counter + 1] = templist;
                  int tempint = _echoNumber[counter];
                  _echoNumber[counter] = _echoNumber[counter + 1];
                  _echoNumber[counter + 1] = tempint;
                  string str = _sequenceNames[counter];
                  _sequenceNames[counter] = _sequenceNames[counter + 1];
                  _sequenceNames[counter + 1] = str;
                  RasterImage img = _imagesSeries[counter];
                  _imagesSeries[counter] = _imagesSeries[counter + 1];
                  _imagesSeries[counter + 1] = img;
                  DateTime tempDate = _acquisitionTime[counter];
                  _acquisitionTime[counter] = _acquisitionTime[counter + 1];
                  _acquisitionTime[counter + 1] = tempDate;
                  Point3D pos = position[counter];
                  position[counter] = position[counter + 1];
                  position[counter + 1] = pos;
                  int tempMap = map[counter];
                  map[counter] = map[counter + 1];
                  map[counter + 1] = tempMap;
               }
            }
         }

         // This second bubble sort swaps only on a strict greater-than, so it is stable. Images at
         // the same slice position keep the instance or time order from the first sort.
         if (_sortCriteria == MedicalViewerSortCriteria.SortFor3D)
         {
            // create orientation list

            ordering = new double[position.Count];
            // compute values for sorting
            CreateSortingArray(position, orientation, position.Count, ordering);

            // and then sort array

            for (counter = 0; counter < position.Count; counter++)
            {
               for (counter1 = 0; counter1 < position.Count - 1; counter1++)
               {
                  if (ordering[counter1] > ordering[counter1 + 1])
                  {
                     // switch the ordering
                     double tempOrdering = ordering[counter1];
                     ordering[counter1] = ordering[counter1 + 1];
                     ordering[counter1 + 1] = tempOrdering;
                     MedicalViewerImageData templist = list[counter1];
                     list[counter1] = list[counter1 + 1];
                     list[counter1 + 1] = templist;
                     int tempint = _echoNumber[counter1];
                     _echoNumber[counter1] = _echoNumber[counter1 + 1];
                     _echoNumber[counter1 + 1] = tempint;
                     string str = _sequenceNames[counter1];
                     _sequenceNames[counter1] = _sequenceNames[counter1 + 1];
                     _sequenceNames[counter1 + 1] = str;
                     RasterImage img = _imagesSeries[counter1];
                     _imagesSeries[counter1] = _imagesSeries[counter1 + 1];
                     _imagesSeries[counter1 + 1] = img;
                     // switch the position
                     Point3D pos = position[counter1];

                     position[counter1] = position[counter1 + 1];
                     position[counter1 + 1] = pos;

                     // swap acquisition time
                     DateTime tempDate = _acquisitionTime[counter1];
                     _acquisitionTime[counter1] = _acquisitionTime[counter1 + 1];
                     _acquisitionTime[counter1 + 1] = tempDate;

                     int tempMap = map[counter1];
                     map[counter1] = map[counter1 + 1];
                     map[counter1 + 1] = tempMap;
                  }
               }
            }
         }

         // Compute the delta between images
         FirstPosition = new Point3D(position[0].X, position[0].Y, position[0].Z);

         float[] deltas = new float[position.Count];
         System.Array.Clear(deltas, 0, position.Count);

         //substract element from another element
         Point3D diff = new Point3D(0.0, 0.0, 0.0);
         Point3D FirstDiff;
         // Reused as a plain flag: here it means SequenceName separation is on.
         firstLocalizer = ((_seperationCriteria & MedicalViewerSortSeparationCriteria.SequenceName) != 0);
         // replication of the image from same sequence
         int duplicateSequence = 1;
         // Index of the next image with image 0's sequence name, or -1 if there is none.
         if (firstLocalizer)
            duplicateSequence = _sequenceNames.IndexOf(_sequenceNames[0], 1);

         // Any result other than 1 is used directly as the step between consecutive slices of one
         // stack.
         if (duplicateSequence != 1)
         {
            counter1 = duplicateSequence;
         }
         else
         {
            // Here it means Echo separation is off, in which case the step is 1; otherwise the
            // step is the next image with image 0's echo number.
            firstLocalizer = ((_seperationCriteria & MedicalViewerSortSeparationCriteria.EchoNumber) == 0);
            if (firstLocalizer)
            {
               counter1 = 1;
            }
            else
            {
               counter1 = _echoNumber.IndexOf(_echoNumber[0], 1);
            }

            // If the step is still 1, it moves to the next image with image 0's repetition number;
            // map 1, 2, 1, 2 gives a step of 2. If none is found it stays 1.
            if (counter1 == 1)
            {
               for (int next = 1; next < map.Length; next++)
               {
                  if (map[next] == map[0])
                  {
                     counter1 = next;
                     break;
                  }
               }
            }
         }
         // adjacent is the index distance between consecutive slices of the same stack.
         int adjacent = counter1;
         counter = adjacent;

         if (adjacent < position.Count)
         {
            // deltas[i] becomes the distance between image i and image i - adjacent. The first
            // adjacent entries stay 0.
            for (int previous = 0; counter < position.Count; previous++)
            {
               Point3D position2 = position[counter];
               Point3D position0 = position[previous];
               double zdiff = position2.Z - position0.Z;
               double ydiff = position2.Y - position0.Y;
               double xdiff = position2.X - position0.X;
               diff = new Point3D(xdiff, ydiff, zdiff);
               deltas[counter] = (float)System.Math.Sqrt((double)diff.X * diff.X + (double)diff.Y * diff.Y + (double)diff.Z * diff.Z);
               counter++;
            }
         }

         // After this ascending sort, deltas[adjacent] is the smallest measured distance, because
         // the adjacent unmeasured zeros sort first. With adjacent 1 and Z values 0, 2, 4, 7 it
         // yields 0, 2, 2, 3, so the spacing is 2.
         for (counter = 0; counter < position.Count; counter++)
         {
            for (counter1 = 0; counter1 < position.Count - 1; counter1++)
            {
               if (deltas[counter1] > deltas[counter1 + 1])
               {
                  temp = deltas[counter1];
                  deltas[counter1] = deltas[counter1 + 1];
                  deltas[counter1 + 1] = temp;
               }
            }
         }

         // Make the difference vector of the first two slices
         {
            Point3D adjacentPosition = position[adjacent];
            Point3D startPosition = position[0];
            double zdiff = adjacentPosition.Z - startPosition.Z;
            double ydiff = adjacentPosition.Y - startPosition.Y;
            double xdiff = adjacentPosition.X - startPosition.X;
            FirstDiff = new Point3D(xdiff, ydiff, zdiff);
            diff = FirstDiff;
            temp = (float)System.Math.Sqrt((double)FirstDiff.X * FirstDiff.X + (double)FirstDiff.Y * FirstDiff.Y + (double)FirstDiff.Z * FirstDiff.Z);

            // If the first two slices coincide, dividing by 1 keeps the scaling finite and
            // FirstDiff stays a zero vector.
            if (temp == 0)
               temp = 1;
            // Rescales the first step to the smallest spacing: a first step of (0,0,3) with a
            // spacing of 2 becomes (0,0,2), and SecondPosition is position[0] plus that.
            float delta = deltas[adjacent];
            FirstDiff.X = (float)((double)FirstDiff.X * delta / temp);
            FirstDiff.Y = (float)((double)FirstDiff.Y * delta / temp);
            FirstDiff.Z = (float)((double)FirstDiff.Z * delta / temp);

            Point3D position0 = position[0];
            double zsum = position0.Z;
            double ysum = position0.Y;
            double xsum = position0.X;
            diff = new Point3D(FirstDiff.X + xsum, FirstDiff.Y + ysum, FirstDiff.Z + zsum);
            SecondPosition = diff;

            // map is passed as the instance list, so stacks are split by repetition number.
            return SendLoadedImage(list, position.Count, FirstPosition, SecondPosition, pixelSpacing, map);
         }
      }

      #region Private Methods

      private Boolean SendLoadedImage(List<MedicalViewerImageData> list, int count, Point3D FirstPosition, Point3D SecondPosition, Point2D PixelSpacing, int[] instanceList)
      {
         // Distinct orientations come from list. The distinct sequence names and echo numbers come
         // from the field lists in their current sorted order.
         List<float[]> orientationList = GetOrientationList(list);
         List<int> sequenceNameCounts = new List<int>();
         List<String> sequenceNames = GetSequenceNameCount(sequenceNameCounts);
         List<int> echoCounts = new List<int>();
         List<int> echoNumbers = GetEchoCount(echoCounts);
         list.ToArray();
         // Becomes the largest repetition number in the instance list, with a minimum of 1.
         int maxInstance = 1;
         if (instanceList != null)
         {
            int loopCounter = 0;
            int instanceListLength = instanceList.Length;
            while (loopCounter < instanceListLength)
            {
               int i = instanceList[loopCounter];
               if (maxInstance < i)
                  maxInstance = i;
               loopCounter++;
            }
         }

         int echo;
         int orientationCount = 1;
         // Orientation is split only for SortFor3D, and each count collapses to 1 below when its
         // separation flag is off.
         if (_sortCriteria == MedicalViewerSortCriteria.SortFor3D)
            orientationCount = orientationList.Count;
         int sequenceNameCount = sequenceNameCounts.Count;
         int echoNumberCount = echoCounts.Count; ;
         if ((_seperationCriteria & MedicalViewerSortSeparationCriteria.EchoNumber) == 0)
         {
            echoNumberCount = 1;
         }
         if ((_seperationCriteria & MedicalViewerSortSeparationCriteria.SequenceName) == 0)
         {
            sequenceNameCount = 1;
         }
         if ((_seperationCriteria & MedicalViewerSortSeparationCriteria.Orientation) == 0)
         {
            orientationCount = 1;
         }
         if ((_seperationCriteria & MedicalViewerSortSeparationCriteria.DuplicateInstanceNumber) == 0)
         {
            maxInstance = 1;
         }
         // Creates one stack per combination, in orientation, repetition, echo, sequence order,
         // and adds it even when no image matches. Two echo numbers with every other count at 1
         // give two stacks.
         for (int orientation = 0; orientation < orientationCount; orientation++)
         {
            for (int duplicate = 0; duplicate < maxInstance; duplicate++)
            {
               for (echo = 0; echo < echoNumberCount; echo++)
               {
                  // With Echo separation off, echoNumbers[0] is recorded on the single stack but
                  // nothing is filtered by it.
                  int echoNumber = echoNumbers[echo];
                  for (int sequence = 0; sequence < sequenceNameCount; sequence++)
                  {
                     String sequenceName = sequenceNames[sequence];
                     MedicalViewerSeriesStack stack = new MedicalViewerSeriesStack();
                     _stacks.Add(stack);
                     stack.PixelSpacing = PixelSpacing;
                     stack.EchoNumber = echoNumber;
                     stack.SequenceName = sequenceName;
                     // Criteria records only the separations that actually split the images, where
                     // the count is greater than 1.
                     MedicalViewerSortSeparationCriteria crieteria = MedicalViewerSortSeparationCriteria.None;
                     if (sequenceNameCount > 1)
                        crieteria = MedicalViewerSortSeparationCriteria.SequenceName;
                     if (echoNumberCount > 1)
                        crieteria |= MedicalViewerSortSeparationCriteria.EchoNumber;
                     if (orientationCount > 1)
                        crieteria |= MedicalViewerSortSeparationCriteria.Orientation;
                     if (maxInstance > 1)
                        crieteria |= MedicalViewerSortSeparationCriteria.DuplicateInstanceNumber;
                     stack.Criteria = crieteria;
                     // Images are appended in the current sorted order. An image is skipped only
                     // when an enabled criterion does not match.
                     for (int i = 0; i < count; i++)
                     {
                        if (echoNumber != _echoNumber[i] && IsInclude(MedicalViewerSortSeparationCriteria.EchoNumber))
                           continue;
                        if (sequenceName != _sequenceNames[i] && IsInclude(MedicalViewerSortSeparationCriteria.SequenceName))
                           continue;
                        // Orientation and repetition filters apply only to SortFor3D; other
                        // criteria group by echo and sequence only.
                        if (_sortCriteria == MedicalViewerSortCriteria.SortFor3D)
                        {
                           if (!OrientationValuesAreEqual(orientationList[orientation], list[i].ImageOrientation) && IsInclude(MedicalViewerSortSeparationCriteria.Orientation))
                              continue;
                           if (!IsPartOfObjectBasedOnInstanceNumber(i, duplicate + 1, instanceList) && IsInclude(MedicalViewerSortSeparationCriteria.DuplicateInstanceNumber))
                              continue;
                        }

                        stack.Items.Add(list[i]);
                     }
                  }
               }

            }

         }
         return true;
      }

      /// <summary>
      /// True when any bit of criteria is set in the separation flags.
      /// </summary>
      private Boolean IsInclude(MedicalViewerSortSeparationCriteria criteria)
      {
         return (_seperationCriteria & criteria) != 0;
      }
      /// <summary>
      /// Fills echoCount in parallel with the returned distinct values, in first-appearance order;
      /// _echoNumber 1, 2, 1 returns 1, 2 with counts 2, 1.
      /// </summary>
      private List<int> GetEchoCount(List<int> echoCount)
      {
         List<int> echoNumbers = new List<int>();
         foreach (int echoNumber in _echoNumber)
         {
            int index = echoNumbers.IndexOf(echoNumber);
            if (index == -1)
            {
               echoNumbers.Add(echoNumber);
               echoCount.Add(1);
            }
            else
               echoCount[index]++;
         }
         return echoNumbers;
      }

      /// <summary>
      /// Works like GetEchoCount on _sequenceNames; a null name counts as its own value.
      /// </summary>
      private List<string> GetSequenceNameCount(List<int> sequenceNameCount)
      {
         List<String> sequenceNames = new List<String>();
         foreach (String sequenceName in _sequenceNames)
         {
            int index = sequenceNames.IndexOf(sequenceName);
            if (index == -1)
            {
               sequenceNames.Add(sequenceName);
               sequenceNameCount.Add(1);
            }
            else
               sequenceNameCount[index]++;
         }
         return sequenceNames;
      }

      /// <summary>
      /// Returns the Euclidean distance between the two positions; (0,0,0) and (0,3,4) give 5.
      /// </summary>
      private double CalculateZVoxelSpacing(Point3D Position1, Point3D Position2)
      {
         double zPosition = Position1.Z;
         double yPosition = Position1.Y;
         double xPosition = Position1.X;
         Point3D difference = new Point3D(xPosition - Position2.X, yPosition - Position2.Y, zPosition - Position2.Z);
         double xdiff = difference.X;
         double ydiff = difference.Y;
         double zdiff = difference.Z;
         return System.Math.Sqrt(xdiff * xdiff + ydiff * ydiff + zdiff * zdiff);
      }

      /// <summary>
      /// Scans runs of consecutive equal positions whose echo number and sequence name match
      /// list[0]. It records the position of the longest run and collects the sorted instance
      /// numbers of all images at that position. The value returned is count, the length of the
      /// last run, or 1 when that run has a single image or position is empty.
      /// </summary>
      private int GetMaximumNumberOfIdenticalImagePosition(List<MedicalViewerImageData> list, List<Point3D> position, ref bool assending, ref List<int> instanceArray)
      {
         if (position.Count >= 1)
         {
            int count;
            Point3D currentPosition = position[0];
            int maximumCount;
            Point3D mostFrequentPosition = position[0];
            count = 1;
            maximumCount = 1;
            assending = true;
            for (int i = 1; i < position.Count; i++)
            {
               if (Point3D.PointsAreEqual(position[i], currentPosition) && (list[0].EchoNumber == list[i].EchoNumber) && (list[0].SequenceName == list[i].SequenceName))
               {
                  count++;
               }
               else
               {
                  if (count > maximumCount)
                  {
                     maximumCount = count;
                     mostFrequentPosition = currentPosition;
                  }
                  count = 1;
                  currentPosition = position[i];
               }
            }
            if (count > maximumCount)
            {
               mostFrequentPosition = currentPosition;
            }
            if (count == 1)
            {
               return 1;
            }
            instanceArray = new List<int>();
            for (int j = 0; j < position.Count; j++)
            {
               if (Point3D.PointsAreEqual(position[j], mostFrequentPosition))
               {
                  instanceArray.Add(list[j].InstanceNumber);
               }
            }
            instanceArray.Sort();
            assending = list[1].InstanceNumber > list[0].InstanceNumber;
            return count;
         }
         return 1;
      }

      /// <summary>
      /// objectIndex is one-based because map values start at 1; a null list accepts every frame.
      /// </summary>
      private Boolean IsPartOfObjectBasedOnInstanceNumber(int frameIndex, int objectIndex, int[] instanceList)
      {
         if (instanceList == null)
            return true;
         return instanceList[frameIndex] == objectIndex;
      }

      /// <summary>
      /// Returns the index of the first listed image with the same position, echo number and
      /// sequence name, or -1 if there is none.
      /// </summary>
      private int IsAlreadyListed(MedicalViewerImageData image, List<MedicalViewerImageData> list)
      {
         for (int i = 0; i < list.Count; i++)
         {
            MedicalViewerImageData target = list[i];
            Point3D targetPosition = target.ImagePosition;
            if (Point3D.PointsAreEqual(image.ImagePosition, targetPosition) && ((image.EchoNumber == target.EchoNumber) && (image.SequenceName == target.SequenceName)))
            {
               return i;
            }
         }
         return -1;
      }
      /// <summary>
      /// Gives each image its repetition number among images with the same position, echo and
      /// sequence: positions P, Q, P, Q give 1, 1, 2, 2. The copies in listedImages hold only the
      /// fields that IsAlreadyListed compares.
      /// </summary>
      private int[] CreateMappingList(List<MedicalViewerImageData> list)
      {
         int index;
         int listedIndex;
         List<MedicalViewerImageData> listedImages = new List<MedicalViewerImageData>();
         List<int> occurrences = new List<int>();
         int[] mapping = new int[list.Count];
         for (index = 0; index < list.Count; index++)
         {
            listedIndex = this.IsAlreadyListed(list[index], listedImages);
            if (listedIndex != -1)
            {
               occurrences[listedIndex] = occurrences[listedIndex] + 1;
               mapping[index] = occurrences[listedIndex];
            }
            else
            {
               MedicalViewerImageData listedImage = new MedicalViewerImageData(null, list[index].ImagePosition, list[index].ImageOrientation, list[index].PixelSpacing, list[index].EchoNumber, list[index].FrameOfReferenceUID, list[index].InstanceNumber);
               listedImage.SequenceName = list[index].SequenceName;
               listedImages.Add(listedImage);
               occurrences.Add(1);
               mapping[index] = 1;
            }
         }
         return mapping;
      }

      /// <summary>
      /// Always equal when Orientation separation is off. A null string counts as all zeros, and
      /// only as many values as the string holds are compared, each within 0.0001.
      /// </summary>
      private Boolean OrientationValuesAreEqual(float[] orientation1, String orientation2)
      {
         int count;
         if ((_seperationCriteria & MedicalViewerSortSeparationCriteria.Orientation) == 0)
         {
            return true;
         }
         float[] orientation3 = new float[6]
                                                         {
                                                            0f,
                                                            0f,
                                                            0f,
                                                            0f,
                                                            0f,
                                                            0f
                                                         };
         string[] strArray;
         string separator = "\\";
         if (orientation2 != null)
         {
            strArray = orientation2.Split(separator.ToCharArray());
         }
         else
         {
            strArray = new string[]
            {
               "0",
               "0",
               "0",
               "0",
               "0",
               "0"
            };
         }
         for (count = 0; count < strArray.Length; count++)
         {
            string temp = strArray[count];
            CultureInfo culture = new CultureInfo("en-US", false);
            orientation3[count] = (float)double.Parse(temp, culture);
         }
         for (count = 0; count < strArray.Length; count++)
         {
            if (System.Math.Abs(orientation3[count] - orientation1[count]) > 0.0001)
            {
               return false;
            }
         }
         return true;
      }
      /// <summary>
      /// Always equal when Orientation separation is off. Two nulls are equal and one null is not;
      /// otherwise the first six invariant-culture values are compared within 0.0001.
      /// </summary>
      private Boolean OrientationValuesAreEqual(String orientation1, String orientation2)
      {
         int count;
         if ((_seperationCriteria & MedicalViewerSortSeparationCriteria.Orientation) == 0)
         {
            return true;
         }
         float[] orientation3 = new float[6]
                                                         {
                                                            0f,
                                                            0f,
                                                            0f,
                                                            0f,
                                                            0f,
                                                            0f
                                                         };
         float[] orientation4 = new float[6]
                                                         {
                                                            0f,
                                                            0f,
                                                            0f,
                                                            0f,
                                                            0f,
                                                            0f
                                                         };
         if ((orientation2 == null) && (orientation1 == null))
         {
            return true;
         }
         if (orientation1 == null)
         {
            return false;
         }
         if (orientation2 == null)
         {
            return false;
         }
         string[] strArray;
         string separator = "\\";
         strArray = orientation1.Split(separator.ToCharArray());
         for (count = 0; count < 6; count++)
         {
            orientation3[count] = (float)Convert.ToDouble(strArray[count], CultureInfo.InvariantCulture);
         }

         strArray = orientation2.Split(separator.ToCharArray());
         for (count = 0; count < 6; count++)
         {
            orientation4[count] = (float)Convert.ToDouble(strArray[count], CultureInfo.InvariantCulture);
         }
         for (count = 0; count < 6; count++)
         {
            if (System.Math.Abs(orientation4[count] - orientation3[count]) > 0.0001)
            {
               return false;
            }
         }
         return true;
      }
      /// <summary>
      /// Returns the distinct orientations in first-appearance order, each within 0.0001 per value,
      /// with a missing orientation treated as all zeros. Each entry is a new array copied from the
      /// image's values.
      /// </summary>
      private List<float[]> GetOrientationList(List<MedicalViewerImageData> list)
      {
         List<float[]> orientationList = new List<float[]>();
         bool isNew = true;
         float[] tempOrientation = new float[6];
         if (list[0].ImageOrientationArray != null)
         {
            Array.Copy(list[0].ImageOrientationArray, tempOrientation, 6);
         }
         orientationList.Add(tempOrientation);
         for (int i = 1; i < list.Count; i++)
         {
            float[] orientation = list[i].ImageOrientationArray;
            if (orientation == null)  // modified to work without Orientation tag as well
            {
               orientation = (new float[6] { 0, 0, 0, 0, 0, 0 });
            }
            for (int j = 0; j < orientationList.Count; j++)
            {
               bool isDifferent = false;
               for (int k = 0; k < 6; k++)
               {
                  if (System.Math.Abs(orientationList[j][k] - orientation[k]) > 0.0001)
                     isDifferent = true;
               }
               if (isDifferent)
                  continue;
               else
               {
                  isNew = false;
                  break;
               }
            }
            if (isNew)
            {
               float[] tempOrientation1 = new float[6];
               Array.Copy(orientation, tempOrientation1, 6);
               orientationList.Add(tempOrientation1);
            }
            else
               isNew = true;
         }
         return orientationList;
      }

      /// <summary>
      /// Adds a copy of nextOrientation unless an entry within 0.0001 per value already exists;
      /// null is treated as all zeros.
      /// </summary>
      private void CheckAndAddIfNotAlreadyTheOrienationList(List<float[]> orientationList, float[] nextOrientation)
      {
         if (nextOrientation == null)
            nextOrientation = new float[]{ 0, 0, 0, 0, 0, 0 };

         for (int i = 0; i < orientationList.Count; i++)
         {
            bool isDifferent = false;
            for (int j = 0; j < 6; j++)
            {
               if (System.Math.Abs(orientationList[i][j] - nextOrientation[j]) > 0.0001)
                  isDifferent = true;
            }
            if (!isDifferent)
               return;
         }
         float[] temp = new float[6];
         System.Array.Copy(nextOrientation, temp, 6);
         orientationList.Add(temp);
      }

      #endregion


      /// <summary>
      /// Inserts newValue into the ascending first count slots, shifting larger values right, and
      /// returns its slot. Equal values stay ahead of it because the test is strict, and the array
      /// must have room for count + 1 values.
      /// </summary>
      private int AddValueToArray(double newValue, double[] sliceLocationArray, int count, double[] minimum)
      {
         for (int i = 0; i < count; i++)
         {
            if (newValue < sliceLocationArray[i])
            {

               int j = count;

               if (count > i)
               {

                  while (j > i)
                  {

                     int next = j - 1;
                     sliceLocationArray[j] = sliceLocationArray[next];

                     j = next;
                  }
               }
               sliceLocationArray[i] = newValue;
               return i;
            }
         }
         sliceLocationArray[count] = newValue;

         return count;
      }
   }
}
