/*
 * Defines a two-input Direct2D custom effect, built on SharpDX, whose single draw transform runs a
 * pixel shader loaded from an application resource. Initialize reads the shader bytecode into
 * memory and registers it under a GUID, then SetGraph makes this object the only node of the
 * transform graph. Direct2D later calls SetDrawInformation, which binds that same GUID, and the
 * rectangle-mapping methods, which treat both inputs as covering exactly the output region.
 */
using System;
using System.IO;
using System.Windows;
using SharpDX.Direct2D1;
using SharpDX.Mathematics.Interop;

namespace SynchroStudio.Effects
{
    [CustomEffect("D2DNotXorPen Effect", "Highlight", "Northwind")]
    [CustomEffectInput("Source1"), CustomEffectInput("Source2")]
    class D2DNotXorPenEffect : CustomEffectBase, DrawTransform
    {
        /// <summary>
        /// Generated afresh in each process; it only has to match between LoadPixelShader and
        /// SetPixelShader.
        /// </summary>
        private static readonly Guid D2DNotXorPenEffectGUID = Guid.NewGuid();

        public int InputCount { get; set; } = 2;
        private DrawInformation drawInformation;
        private TransformGraph transformGraph;

        public override void Initialize(EffectContext effectContext, TransformGraph transformGraph)
        {
            System.Windows.Resources.StreamResourceInfo s = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Effects/Shaders/D2DNotXorPenShader.ps"));
            using (MemoryStream memory = new MemoryStream())
            {
                
                s.Stream.CopyTo(memory);
                byte[] pixelShaderBytecode = memory.ToArray();
                effectContext.LoadPixelShader(D2DNotXorPenEffectGUID, pixelShaderBytecode);
             }

            SetGraph(transformGraph);
        }

        public RawRectangle MapInputRectanglesToOutputRectangle(RawRectangle[] inputRects, RawRectangle[] inputOpaqueSubRects, out RawRectangle outputOpaqueSubRect)
        {
            // Both mapping methods accept exactly two rectangles, one per declared input, and
            // throw otherwise.
            if (inputRects.Length != 2)
            {
                throw new ArgumentException("InputRects must be length of 2", "inputRects");
            }

            // An empty opaque rectangle claims no part of the output as opaque; the output bounds
            // are taken from the first input.
            outputOpaqueSubRect = new RawRectangle();
            return inputRects[0];
        }

        public RawRectangle MapInvalidRect(int inputIndex, RawRectangle invalidInputRect)
        {
            return invalidInputRect;
        }

        public void MapOutputRectangleToInputRectangles(RawRectangle outputRect, RawRectangle[] inputRects)
        {
            if (inputRects.Length != 2)
            {
                throw new ArgumentException("InputRects must be length of 2", "inputRects");
            }

            inputRects[0] = outputRect;
            inputRects[1] = outputRect;
        }

        public void SetDrawInformation(DrawInformation drawInformation)
        {
            this.drawInformation?.Dispose();

            this.drawInformation = drawInformation;
            drawInformation.SetPixelShader(D2DNotXorPenEffectGUID, PixelOptions.None);
            drawInformation.SetOutputBuffer(BufferPrecision.PerChannel32Float, ChannelDepth.Four);
            // Only input 0 gets a description here, and it is sampled with point filtering.
            drawInformation.SetInputDescription(0, new InputDescription(Filter.MinimumMagMipPoint, 0));
        }

        public override void SetGraph(TransformGraph transformGraph)
        {
            // Releases any graph held from an earlier call before storing the new one;
            // SetDrawInformation does the same for its draw information.
            this.transformGraph?.Dispose();

            this.transformGraph = transformGraph;
            this.InputCount = transformGraph.InputCount;
            transformGraph.SetSingleTransformNode(this);
        }
    }
}
