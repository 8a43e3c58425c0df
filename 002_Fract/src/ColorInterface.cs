/*
 * Stacks an options menu above a centered Back button; clicking Back plays a sound, clears pressed
 * input, closes this popup and reopens the navigator's pause menu through its static instance.
 */
namespace Fract
{
    public class ColorInterface : PixelEngine.VerticalStack
    {
        public PixelEngine.OptionsMenu Menu { get; private set; }

        public ColorInterface()
        {
            Menu = new PixelEngine.OptionsMenu();
            Children.Add(Menu);

            Children.Add(new PixelEngine.DialogButton("MenuBack", "Back") { HorizontalAlignment = PixelEngine.EHorizontalAlignment.Center });
        }

        public override void HandleInput(PixelEngine.PixInputManager inputManager)
        {
            base.HandleInput(inputManager);

            if (inputManager.WasClicked("MenuBack"))
            {
                PixelEngine.PixGame.Instance.PlaySound("MenuBack");
                inputManager.ClearPressed();
                FractalNavigator.Instance.ClosePopup();
                FractalNavigator.Instance.ShowMenu();
            }
        }
    }
}
