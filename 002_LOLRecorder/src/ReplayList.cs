/*
 * A ListView subclass whose constructor is empty, adding no behavior.
 */
using System.Windows.Forms;

namespace LOLRecorder
{
    public class ReplayList : ListView
    {
        public ReplayList()
        {
        }
    }
}
