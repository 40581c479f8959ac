using System;
using System.Collections.Generic;
using System.Linq;
using Leadtools.MedicalViewer;
using Xunit;
using MedicalViewerControl = Leadtools.MedicalViewer.MedicalViewer;

namespace MedicalViewer.Tests
{
   public class SeriesAndSynchronizationTests
   {
      /// <summary>
      /// Each orientation is a row direction followed by a column direction, three components each,
      /// separated by backslashes.
      /// </summary>
      const string Axial = "1\\0\\0\\0\\1\\0", Sagittal = "0\\1\\0\\0\\0\\-1";

      /// <summary>
      /// Slices differ only in z. Pixel spacing is 0.5 by 0.7, and every slice shares the frame of
      /// reference "1.2.3" unless one is given.
      /// </summary>
      static MedicalViewerImageData Slice(double z, string orientation, int echo, int instance, string frame = "1.2.3")
      {
         return new MedicalViewerImageData(null, new Point3D(0, 0, z), orientation, new Point2D(0.5, 0.7), echo, frame, instance);
      }

      [Fact]
      public void Sort_SplitsASeriesIntoOneStackPerEcho_OrderedAlongTheSliceNormal()
      {
         List<MedicalViewerImageData> series = new List<MedicalViewerImageData>
         {
            Slice(5, Axial, 2, 4), Slice(0, Axial, 1, 1), Slice(10, Axial, 1, 5),
            Slice(0, Axial, 2, 2), Slice(5, Axial, 1, 3), Slice(10, Axial, 2, 6),
         };
         // This copy shows that Sort builds its stacks without reordering the caller's list.
         List<MedicalViewerImageData> input = new List<MedicalViewerImageData>(series);
         MedicalViewerSeriesManager manager = new MedicalViewerSeriesManager();

         Assert.True(manager.Sort(series));
         Assert.Equal(input, series);
         Assert.Empty(manager.Localizers);
         // One stack per echo, in rising echo order, even though the list starts with an echo 2
         // slice.
         Assert.Equal(new[] { 1, 2 }, manager.Stacks.Select(s => s.EchoNumber));
         foreach (MedicalViewerSeriesStack stack in manager.Stacks)
         {
            Assert.Equal(MedicalViewerSortSeparationCriteria.EchoNumber, stack.Criteria);
            Assert.Equal(0.7, stack.PixelSpacing.Y, 5);
            Assert.All(stack.Items, item => Assert.Equal(stack.EchoNumber, item.EchoNumber));
            // The normal of the row and column directions (1,0,0) and (0,1,0) is taken as (0,0,-1).
            Assert.Equal(new double[] { 10, 5, 0 }, stack.Items.Select(item => (double)item.ImagePosition.Z));
         }
      }

      [Fact]
      public void Sort_SplitsRepeatedAcquisitions_ThatArriveOutOfInstanceOrder()
      {
         // Two passes over the same three slices (instances 1 to 3, then 4 to 6), interleaved.
         List<MedicalViewerImageData> series = new List<MedicalViewerImageData>();
         for (int slice = 0; slice < 3; slice++)
         {
            // Each z holds one slice from each pass. The two passes have to be told apart by
            // instance number, because positions alone repeat.
            series.Add(Slice(slice * 5, Axial, 1, slice + 1));
            series.Add(Slice(slice * 5, Axial, 1, slice + 4));
         }
         MedicalViewerSeriesManager manager = new MedicalViewerSeriesManager();
         Assert.True(manager.Sort(series));
         // Each pass becomes its own stack, ordered along the normal: z 10, 5, 0 gives instances 3
         // 2 1 and 6 5 4.
         Assert.Equal(new[] { "3 2 1", "6 5 4" }, manager.Stacks.Select(stack => string.Join(" ", stack.Items.Select(item => item.InstanceNumber))));
      }

      [Fact]
      public void Sort_ReadsOrientationsTheSameUnderACommaCulture()
      {
         // Orientations that differ within the tolerance are one orientation, whatever the culture.
         List<MedicalViewerImageData> series = new List<MedicalViewerImageData> { Slice(0, Axial, 1, 1), Slice(5, "0.99999\\0\\0\\0\\1\\0", 1, 2), Slice(10, Axial, 1, 3) };
         System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
         // German culture uses a comma as decimal separator, so a culture-bound parse would
         // misread "0.99999". The old culture is restored in finally so other tests on this thread
         // are unaffected.
         System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
         try
         {
            MedicalViewerSeriesManager manager = new MedicalViewerSeriesManager();
            Assert.True(manager.Sort(series));
            Assert.Empty(manager.Localizers);
            Assert.Equal(3, Assert.Single(manager.Stacks).Items.Count);
         }
         finally
         {
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
         }
      }

      [Fact]
      public void Sort_SetsAsideAnImageWithoutAPartnerOfItsOrientationAsALocalizer()
      {
         MedicalViewerImageData localizer = Slice(50, Sagittal, 1, 9);
         List<MedicalViewerImageData> series = new List<MedicalViewerImageData> { Slice(0, Axial, 1, 3), Slice(8, Axial, 1, 1), Slice(4, Axial, 1, 2), localizer };
         for (int i = 0; i < series.Count; i++)
            series[i].AcquisitionTime = new DateTime(2020, 1, 1, 10, 0, new[] { 1, 2, 0, 3 }[i]);
         MedicalViewerSeriesManager manager = new MedicalViewerSeriesManager();

         Assert.True(manager.Sort(series, MedicalViewerSortCriteria.AcquisitionTime));
         Assert.Same(localizer, Assert.Single(manager.Localizers).ImageData);
         // Sorted by acquisition time only, not along the slice normal.
         Assert.Equal(new[] { 2, 3, 1 }, Assert.Single(manager.Stacks).Items.Select(item => item.InstanceNumber));
      }

      [Fact]
      public void SeriesManager_SortsEachEchoAlongTheNormal_WithTheLocalizerFirstOrLast()
      {
         List<MedicalViewerImageData> slices = new List<MedicalViewerImageData>();
         for (int echo = 1; echo <= 2; echo++)
            foreach (int slice in new[] { 2, 0, 3, 1 })
               slices.Add(Slice(slice * 5, Axial, echo, echo * 10 + slice));
         MedicalViewerImageData localizer = Slice(20, Sagittal, 1, 9);
         // The localizer goes first in one list and last in the other, and both lists must sort
         // alike.
         List<MedicalViewerImageData> localizerFirst = new List<MedicalViewerImageData> { localizer }, localizerLast = new List<MedicalViewerImageData>(slices) { localizer };
         localizerFirst.AddRange(slices);
         // An image of another frame of reference is left out.
         localizerFirst.Add(Slice(40, Axial, 1, 30, "4.5.6"));

         foreach (List<MedicalViewerImageData> series in new[] { localizerFirst, localizerLast })
         {
            MedicalViewerSeriesManager manager = new MedicalViewerSeriesManager();
            Assert.True(manager.Sort(series));
            Assert.Same(localizer, Assert.Single(manager.Localizers).ImageData);
            Assert.Equal(new[] { 1, 2 }, manager.Stacks.Select(stack => stack.EchoNumber));
            foreach (MedicalViewerSeriesStack stack in manager.Stacks)
            {
               Assert.All(stack.Items, item => Assert.Equal(stack.EchoNumber, item.EchoNumber));
               // Both echoes run 15, 10, 5, 0, the descending order that follows from the (0,0,-1)
               // normal.
               Assert.Equal(new double[] { 15, 10, 5, 0 }, stack.Items.Select(item => (double)item.ImagePosition.Z));
               Assert.Equal((0.5, 0.7), (Math.Round(stack.PixelSpacing.X, 5), Math.Round(stack.PixelSpacing.Y, 5)));
            }
         }
      }

      [Fact]
      public void Sort_RefusesParallelRowAndColumnDirections()
      {
         // Equal row and column directions have no normal, so Sort throws rather than returning
         // false.
         List<MedicalViewerImageData> series = new List<MedicalViewerImageData> { Slice(0, "1\\0\\0\\1\\0\\0", 1, 1), Slice(5, "1\\0\\0\\1\\0\\0", 1, 2) };
         Assert.Equal("Invalid orientation values", Assert.Throws<Exception>(() => new MedicalViewerSeriesManager().Sort(series)).Message);
      }

      [Fact]
      public void StackSynchronization_LinksCellsAndObjectsBothWays()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 3)))
         {
            MedicalViewerMultiCell a = f.AddCell(3), b = f.AddCell(3), c = f.AddCell(3);
            MedicalViewerStackSynchronizationObject sync = new MedicalViewerStackSynchronizationObject();
            // A link can be made from the cell side or the object side, and each side then shows
            // the other.
            a.Synchronization.Objects.Add(sync);
            sync.Cells.Add(b);
            sync.Cells.Insert(0, c);
            // Insert(0, c) puts c before a, the cell that was linked first.
            Assert.Equal(new MedicalViewerBaseCell[] { c, a, b }, sync.Cells);
            Assert.Same(sync, b.Synchronization.Objects[MedicalViewerActionType.Stack]);
            Assert.True(c.Synchronization.Objects.IsSynchronized(MedicalViewerActionType.Stack));
            // A cell's objects are looked up by action type; with no object of a type the lookup
            // gives null.
            Assert.Null(c.Synchronization.Objects[MedicalViewerActionType.WindowLevel]);

            // Removing from a's side also takes a out of sync.Cells, and RemoveAt(0) then removes
            // c, so only b is left.
            a.Synchronization.Objects.Remove(sync);
            sync.Cells.RemoveAt(0);
            Assert.Equal(new MedicalViewerBaseCell[] { b }, sync.Cells);
            Assert.Empty(a.Synchronization.Objects);
            Assert.Empty(c.Synchronization.Objects);
            // Clear also unlinks b on b's side.
            sync.Cells.Clear();
            Assert.False(b.Synchronization.Objects.IsSynchronized(MedicalViewerActionType.Stack));

            // A cell collection that no object owns yet takes a cell.
            MedicalViewerSynchronizedCellCollection<MedicalViewerBaseCell> loose = new MedicalViewerSynchronizedCellCollection<MedicalViewerBaseCell>();
            loose.Add(a);
            Assert.Same(a, Assert.Single(loose));
         }
      }

      [Fact]
      public void Synchronization_ACellTakesOneObjectOfAType_FromEitherSide()
      {
         using (ViewerForm f = new ViewerForm(new MedicalViewerControl(1, 2)))
         {
            MedicalViewerMultiCell a = f.AddCell(2), b = f.AddCell(2);
            MedicalViewerStackSynchronizationObject first = new MedicalViewerStackSynchronizationObject(), second = new MedicalViewerStackSynchronizationObject();
            a.Synchronization.Objects.Add(first);
            b.Synchronization.Objects.Add(second);

            // A cell takes only one object per action type. Both directions refuse the second
            // object and leave the existing links as they were.
            Assert.StartsWith("A Synchronization Object of type", Assert.Throws<Exception>(() => a.Synchronization.Objects.Add(second)).Message);
            Assert.StartsWith("The cell is already synchronized to", Assert.Throws<Exception>(() => first.Cells.Add(b)).Message);
            Assert.Equal(new MedicalViewerBaseCell[] { a }, first.Cells);
            Assert.Equal(new MedicalViewerBaseCell[] { b }, second.Cells);
         }
      }

      [Fact]
      public void Collection_RaisesItemEventsAfterEachChange_AndReordersItems()
      {
         MedicalViewerCollection<string> collection = new MedicalViewerCollection<string>();
         List<string> log = new List<string>();
         // The logged index is read inside the handler: an added item is already in place, and a
         // removed item is already gone, which logs -1.
         collection.ItemAdded += (s, e) => log.Add("+" + e.Item + collection.IndexOf(e.Item));
         collection.ItemRemoved += (s, e) => log.Add("-" + e.Item + collection.IndexOf(e.Item));

         collection.AddRange(new[] { "a", "b", "c" });
         collection.Insert(0, "d");
         Assert.True(collection.Remove("b"));
         Assert.Equal(new[] { "+a0", "+b1", "+c2", "+d0", "-b-1" }, log);
         Assert.Equal(new[] { "d", "a", "c" }, collection);

         // With false an item moves one place toward the end; with true it moves all the way to
         // the end. BringToFront works the same toward the start.
         collection.SendToBack("d", false);
         Assert.Equal(new[] { "a", "d", "c" }, collection);
         collection.SendToBack("a", true);
         Assert.Equal(new[] { "d", "c", "a" }, collection);
         collection.BringToFront("a", false);
         Assert.Equal(new[] { "d", "a", "c" }, collection);
         collection.BringToFront("c", true);
         Assert.Equal(new[] { "c", "d", "a" }, collection);

         log.Clear();
         collection.Clear();
         // Clear raises one removal per item, in order, and each item is already gone when its
         // event runs.
         Assert.Equal(new[] { "-c-1", "-d-1", "-a-1" }, log);
      }

      [Fact]
      public void Collection_EventsStayOffUntilEveryDisableIsPaired()
      {
         MedicalViewerCollection<int> collection = new MedicalViewerCollection<int>();
         int events = 0;
         collection.ItemAdded += (s, e) => events++;
         collection.ItemRemoved += (s, e) => events++;
         // Disables are counted: after two disables, one enable still keeps events off, for both
         // the add and the remove.
         collection.DisableEvents();
         collection.DisableEvents();
         collection.Add(1);
         collection.EnableEvents();
         collection.RemoveAt(0);
         Assert.Equal(0, events);
         collection.EnableEvents();
         collection.Add(2);
         Assert.Equal(1, events);
         // One enable more than the disables throws.
         Assert.Throws<InvalidOperationException>(() => collection.EnableEvents());
      }

      [Fact]
      public void Collection_IgnoresANullRangeAndAnAbsentItem()
      {
         MedicalViewerCollection<string> collection = new MedicalViewerCollection<string> { "a" };
         int events = 0;
         collection.ItemAdded += (s, e) => events++;
         collection.ItemRemoved += (s, e) => events++;
         // A null range adds nothing and raises no event; removing an absent item returns false.
         collection.AddRange(null);
         Assert.False(collection.Remove("b"));
         Assert.Equal(0, events);
         Assert.Equal(new[] { "a" }, collection);
      }

      [Fact]
      public void CollectionEnumerator_HasNoCurrentItemBeforeTheFirstOrAfterTheLast()
      {
         MedicalViewerCollection<string> collection = new MedicalViewerCollection<string> { "a", "b" };
         IEnumerator<string> enumerator = collection.GetEnumerator();
         // Current throws before the first MoveNext and again after the walk is past the last
         // item.
         Assert.Throws<InvalidOperationException>(() => enumerator.Current);
         Assert.True(enumerator.MoveNext());
         Assert.Equal("a", enumerator.Current);
         Assert.True(enumerator.MoveNext());
         Assert.False(enumerator.MoveNext());
         Assert.Throws<InvalidOperationException>(() => enumerator.Current);
         // Reset returns to before the first item.
         enumerator.Reset();
         Assert.True(enumerator.MoveNext());
         Assert.Equal("a", enumerator.Current);

         // Items removed while the collection is walked: the walk ends.
         List<string> seen = new List<string>();
         // Removing the current item inside foreach throws nothing, and each item is still seen
         // once.
         foreach (string item in collection)
         {
            seen.Add(item);
            collection.Remove(item);
         }
         Assert.Equal(new[] { "a", "b" }, seen);
         Assert.Empty(collection);
      }
   }
}
