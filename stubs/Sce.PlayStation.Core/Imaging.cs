// Stand-in for the console's font renderer (Sce.PlayStation.Core.Imaging): one fixed-width font,
// every character half as wide as the font is high.
namespace Sce.PlayStation.Core.Imaging
{
	public class Font
	{
		public int Size { get; private set; }

		public Font(string fileName, int size)
		{
			Size = size;
		}

		public int GetTextWidth(string text)
		{
			return text.Length * Size / 2;
		}
	}
}
