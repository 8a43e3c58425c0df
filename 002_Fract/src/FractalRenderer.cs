/*
 * Draws the fractal with a shader by stretching one blank sprite over the whole target, so the
 * shader colors every covered pixel from its uniforms. The constructor loads the shader, builds a
 * sprite batch on it and looks up uniform locations once. Render points the graphics context at
 * either a given render target or the screen, sets the view, seed, mode and color uniforms, and
 * draws. It then restores the screen frame buffer and full viewport. IsJulia and ColorScale are
 * public fields the navigator sets before rendering.
 */
using PixelEngine;
using Sce.PlayStation.Core.Graphics;
using Microsoft.Xna.Framework;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using Vector3 = Sce.PlayStation.Core.Vector3;
using Vector3XNA = Microsoft.Xna.Framework.Vector3;
using Vector2PSM = Sce.PlayStation.Core.Vector2;

namespace Fract
{
    public class FractalRenderer
    {
        /// <summary>
        /// Resized to the target on each Render so one draw covers it exactly.
        /// </summary>
        DummyImage screenImage;

        ShaderProgram fractalShader;

        PixelEngine.SpriteBatch fractalBatch;

        /// <summary>
        /// Reused off-screen frame buffer whose color target is swapped to the given render target
        /// on each call; no depth buffer is attached.
        /// </summary>
        FrameBuffer frameBuffer;

        /// <summary>
        /// Uniform locations looked up once in the constructor and reused for every draw.
        /// </summary>
        int isJuliaParameter;
        int juliaParameter;
        int startPositionParameter;
        int sizeParameter;
        int colorScaleParameter;

        /// <summary>
        /// Initial value only; the navigator overwrites it every Update.
        /// </summary>
        public Vector3XNA ColorScale = new Vector3XNA(4, 5, 6);
        public bool IsJulia = false;

        public FractalRenderer()
        {
            screenImage = new DummyImage();

            fractalShader = new ShaderProgram("/Application/shaders/Fract.cgx");

            fractalBatch = new PixelEngine.SpriteBatch(PixGame.Instance.GameHost.GraphicsContext, fractalShader);

            frameBuffer = new FrameBuffer();
            frameBuffer.SetDepthTarget((DepthBuffer)null);

            isJuliaParameter = fractalShader.FindUniform("IsJulia");
            juliaParameter = fractalShader.FindUniform("JuliaSeed");
            startPositionParameter = fractalShader.FindUniform("StartPostion");
            sizeParameter = fractalShader.FindUniform("Size");
            colorScaleParameter = fractalShader.FindUniform("ColorScale");
        }

        public void Render(FractalRenderTarget renderTarget, Vector2 julia, Vector2 startPosition, Vector2 size)
        {
            if (renderTarget != null)
            {
                screenImage.Width = renderTarget.Width;
                screenImage.Height = renderTarget.Height;
            }
            else
            {
                screenImage.Width = PixGame.Instance.ScreenWidth;
                screenImage.Height = PixGame.Instance.ScreenHeight;
            }

            FrameBuffer target = PixGame.Instance.GameHost.GraphicsContext.Screen;
            if (renderTarget != null)
            {
                frameBuffer.SetColorTarget(renderTarget.RenderTarget, 0);
                target = frameBuffer;
            }
            PixGame.Instance.GameHost.GraphicsContext.SetFrameBuffer(target);
            // The viewport matches the target, so a 240x136 target is covered completely rather
            // than sized like the screen.
            PixGame.Instance.GameHost.GraphicsContext.SetViewport(0, 0, target.Width, target.Height);

            fractalBatch.Begin(true);

            // The shader takes the platform's own vector types, so each vector is copied component
            // by component.
            Vector2PSM startPositionPSM = new Vector2PSM(startPosition.X, startPosition.Y);
            fractalShader.SetUniformValue(startPositionParameter, ref startPositionPSM);

            fractalShader.SetUniformValue(isJuliaParameter, IsJulia ? 1 : 0);

            Vector2PSM juliaPSM = new Vector2PSM(julia.X, julia.Y);
            fractalShader.SetUniformValue(juliaParameter, ref juliaPSM);

            Vector2PSM sizePSM = new Vector2PSM(size.X, size.Y);
            fractalShader.SetUniformValue(sizeParameter, ref sizePSM);

            Vector3 colorScalePSM = new Vector3(ColorScale.X, ColorScale.Y, ColorScale.Z);
            fractalShader.SetUniformValue(colorScaleParameter, ref colorScalePSM);

            // Render the whole screen
            fractalBatch.Draw(screenImage, 0, 0, 0.5f, PixColor.White, 1.0f);

            fractalBatch.End();

            // Restoring the screen and full viewport lets callers keep drawing to the screen after
            // rendering into a target.
            PixGame.Instance.GameHost.GraphicsContext.SetViewport(0, 0, PixGame.Instance.ScreenWidth, PixGame.Instance.ScreenHeight);
            PixGame.Instance.GameHost.GraphicsContext.SetFrameBuffer(PixGame.Instance.GameHost.GraphicsContext.Screen);
        }
    }

    /// <summary>
    /// Image whose reported size is whatever Width and Height are set to, backed by one white
    /// pixel, so drawing it at scale 1 covers exactly that area.
    /// </summary>
    public class DummyImage : PixelEngine.PixImage
    {
        public override int ActualWidth
        {
            get { return Width; }
        }

        public override int ActualHeight
        {
            get { return Height; }
        }

        public DummyImage()
            : base(PixGame.Instance.SingleWhitePixelImage)
        {

        }
    }
}
