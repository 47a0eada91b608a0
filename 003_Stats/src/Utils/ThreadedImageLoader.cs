/*
 * Gets a champion icon away from the caller and sets it as a PictureBox background. The
 * constructor stores both values, then hands Run to WinUtils.RunThread.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Utils
{
    /// <summary>
    /// Loads champion images into a PictureBox in a thread
    /// </summary>
    public class ThreadedImageLoader
    {
        private delegate void ImageLoaderCallback(PictureBox pictureBox, Image image);

        private PictureBox pictureBox;
        private string champ;

        public ThreadedImageLoader(PictureBox pictureBox, string champion)
        {
            this.pictureBox = pictureBox;
            this.champ = champion;

            WinUtils.RunThread(new System.Threading.ThreadStart(this.Run));
        }

        public void Run()
        {
            Image image = Assets.GetIcon(champ);
            // Invoke runs the assignment on the thread that owns the control and blocks Run until
            // it finishes.
            pictureBox.Invoke(new ImageLoaderCallback(LoadChampionImage), pictureBox, image);
        }

        private void LoadChampionImage(PictureBox pictureBox, Image image)
        {
            pictureBox.BackgroundImage = image;
        }
    }
}
