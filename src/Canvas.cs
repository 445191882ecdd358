/*
 * Provides one shared Graphics object drawn on a 1x1 bitmap, created on first call to Initialize
 * or first read of the Graphics property, whichever comes first.
 */
namespace Docs.Excel
{
	using System.Drawing;

	internal class Canvas
	{
		#region Fields

		private static Canvas canvas;
		private static volatile bool isInitialized;
		private Graphics graphics;

		#endregion

		#region Constructor

		private Canvas()
		{
			// Graphics.FromImage needs an image to draw on; one pixel is the smallest bitmap it
			// accepts.
			graphics = Graphics.FromImage(new Bitmap(1,1));
		}

		#endregion Constructor

		#region Public methods

		public static void Initialize()
		{
			if(!isInitialized)
			{
				canvas = new Canvas();
				// The volatile flag is set after canvas is assigned, so a thread that reads true
				// also sees canvas.
				isInitialized = true;
			}
		}

		#endregion Public methods

		#region Properties

		public static Graphics Graphics
		{
			get
			{
				if(!isInitialized)
				{
					Initialize();
				}
				return canvas.graphics;
			}
		}

		#endregion Properties
	}
}
