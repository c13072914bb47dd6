/*
 * Tests for the base component chain. Small stub components carry only the DPComponent attribute
 * and, at most, one override, so each test exercises the base-class forwarding itself. Components
 * share one DPMetaDataStorage, are linked with RegisterNextComponent and are fed through
 * ProcessDataObject with a null caller. Where completion is tested, CountInputChannels is called
 * on the head first, so that DataComplete is only raised once every input has closed. A Recorder
 * at the end of a chain keeps what arrives, so the tests can check instances, copies, reference
 * counts and order.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Xunit;

namespace DataProcessing.Base.Tests
{
    /// <summary>
    /// PassOn overrides nothing, so it runs BasicDPComponent's default handling; the first test
    /// relies on that to pass the image on to the sink.
    /// </summary>
    [DPComponent(ComponentType = typeof(PassOn), OverwritesInput = false)]
    public class PassOn : BasicDPComponent
    {
    }

    /// <summary>
    /// This is the same as Recorder but flagged OverwritesInput, so a predecessor forwarding to it
    /// hands it a copy and not the object other successors share.
    /// </summary>
    [DPComponent(ComponentType = typeof(Overwriter), OverwritesInput = true)]
    public class Overwriter : Recorder
    {
    }

    /// <summary>
    /// With AcceptImageStack false, a stack forwarded to this component is expected to arrive as
    /// its slices, one at a time and in order.
    /// </summary>
    [DPComponent(ComponentType = typeof(SliceRecorder), OverwritesInput = false, AcceptImageStack = false)]
    public class SliceRecorder : Recorder
    {
    }

    [DPComponent(ComponentType = typeof(Recorder), OverwritesInput = false)]
    public class Recorder : BasicDPComponent
    {
        /// <summary>
        /// The queue is concurrent because a queue component may deliver from worker threads; the
        /// failing-job test sorts the queue for that reason.
        /// </summary>
        public readonly ConcurrentQueue<object> Received = new ConcurrentQueue<object>();

        /// <summary>
        /// Storing without forwarding makes the recorder the end of a chain: nothing is passed
        /// further.
        /// </summary>
        public override void ProcessDataObject(IDPComponent caller, object dataObject)
        {
            Received.Enqueue(dataObject);
        }
    }

    /// <summary>
    /// A queue component whose job fails for negative numbers.
    /// </summary>
    [DPComponent(ComponentType = typeof(FailingOnNegative), OverwritesInput = false)]
    public class FailingOnNegative : BasicDPComponentTQ
    {
        /// <summary>
        /// Only ints are queued for the job; anything else is forwarded at once, so "other" reaches
        /// the sink without running the job.
        /// </summary>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            return dataObject is int ? FilterDataObjectResultType.PROCESSOBJECT : FilterDataObjectResultType.FORWARD;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            // The cast cannot fail here, because the filter lets only ints reach this method.
            if ((int)dataObject < 0)
                throw new InvalidOperationException("negative");
            ForwardDataObject(dataObject);
        }
    }

    public class ComponentChainTests
    {
        private static T Init<T>(T component, string name, DPMetaDataStorage meta) where T : BasicDPComponent
        {
            // A null second argument means no parameter XML, so the components run with their
            // defaults.
            component.Initialize(name, null, meta);
            return component;
        }

        [Fact]
        public void ForwardsToBothSuccessorsAndCompletesOnceBothInputsCompleted()
        {
            var meta = new DPMetaDataStorage();
            var start = Init(new PassOn(), "start", meta);
            var left = Init(new PassOn(), "left", meta);
            var right = Init(new PassOn(), "right", meta);
            var sink = Init(new Recorder(), "sink", meta);
            start.RegisterNextComponent(left);
            start.RegisterNextComponent(right);
            left.RegisterNextComponent(sink);
            right.RegisterNextComponent(sink);
            // This is called once on the head after all links are made, so the sink sees two
            // inputs: one from left and one from right.
            start.CountInputChannels();
            int completed = 0;
            sink.DataCompleted += (s, e) => completed++;

            var image = new ProjectionImage<ushort>(4, 3);
            start.ProcessDataObject(null, image);

            Assert.Equal(new object[] { image, image }, sink.Received.ToArray());
            // The same instance went down both branches, so its reference count is 2, one for each
            // delivery.
            Assert.Equal(2, image.ReferenceCounter);

            left.DataComplete(start);
            Assert.Equal(0, completed);
            // Completion fires only when the second branch closes: after left it is 0, after right
            // it is 1.
            right.DataComplete(start);
            Assert.Equal(1, completed);
        }

        [Fact]
        public void ForwardGivesOverwritingSuccessorACopyAndSplitsStacksForSliceSuccessor()
        {
            var meta = new DPMetaDataStorage();
            var start = Init(new PassOn(), "start", meta);
            var overwriter = Init(new Overwriter(), "overwriter", meta);
            var slices = Init(new SliceRecorder(), "slices", meta);
            start.RegisterNextComponent(overwriter);
            start.RegisterNextComponent(slices);

            var images = new[] { new ProjectionImage<float>(2, 2), new ProjectionImage<float>(2, 2) };
            images[0].Data[0] = 7f;
            var stack = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(images, true);
            start.ProcessDataObject(null, stack);

            var copy = Assert.Single(overwriter.Received);
            Assert.NotSame(stack, copy);
            var copiedStack = Assert.IsAssignableFrom<IImageStack<float, IProjectionImage<float>>>(copy);
            // The copy still holds 7 at slice 0, pixel (0, 0), so it copies the data and is not a
            // fresh empty stack.
            Assert.Equal(7f, copiedStack.At(0, 0, 0));
            Assert.Equal(new object[] { images[0], images[1] }, slices.Received.ToArray());
        }

        [Fact]
        public void ImageStackContiguousDataKeepsSlicesAtTheirPositionsPastAnUnsetSlot()
        {
            var stack = new BasicImageStack<float, ProjectionImage<float>, IProjectionImage<float>>(2, 1, 3);
            stack.SetSlice(0, new ProjectionImage<float>(2, 1, new float[] { 1, 2 }), false);
            stack.SetSlice(2, new ProjectionImage<float>(2, 1, new float[] { 5, 6 }), false);

            // The stack has 3 slots of 2 x 1 pixels; slot 1 was never set, so it reads as zeros
            // and slot 2 stays at offset 4.
            Assert.Equal(new float[] { 1, 2, 0, 0, 5, 6 }, stack.GetContiguousData());
        }

        [Fact]
        public void QueueComponentReportsFailingJobAndStillCompletes()
        {
            var meta = new DPMetaDataStorage();
            // This is set before Init so the queue component finds it in the store when it
            // initializes.
            meta.SetMetaData("DefaultTaskNo", 2);
            var component = Init(new FailingOnNegative(), "q", meta);
            var sink = Init(new Recorder(), "sink", meta);
            component.RegisterNextComponent(sink);
            component.CountInputChannels();
            var errors = new List<IErrorMessage>();
            var done = new ManualResetEventSlim();
            component.Error += (s, e) => { lock (errors) errors.Add(e); };
            sink.DataCompleted += (s, e) => done.Set();

            component.ProcessDataObject(null, 1);
            component.ProcessDataObject(null, -1);
            component.ProcessDataObject(null, "other");
            component.ProcessDataObject(null, 2);
            component.DataComplete(null);

            // The jobs run asynchronously, so the test waits, for at most 5 s, for the sink's
            // completion.
            Assert.True(done.Wait(5000));
            var error = Assert.Single(errors);
            Assert.IsType<InvalidOperationException>(error.Exception);
            Assert.Equal("An internal error occurred during data processing.", error.AdditionalInformation);
            // The -1 job threw and forwarded nothing, and the error did not stop 2 or "other" from
            // reaching the sink.
            Assert.Equal(new object[] { 1, 2, "other" }, Sorted(sink.Received));
            // Release is called after the assertions to end the component.
            component.Release();
        }

        private static object[] Sorted(IEnumerable<object> items)
        {
            var list = new List<object>(items);
            // The sort compares ToString ordinally so that ints and strings can be mixed; 1, 2 and
            // "other" sort into that order.
            list.Sort((a, b) => string.CompareOrdinal(a.ToString(), b.ToString()));
            return list.ToArray();
        }
    }
}
