/*
 * Carries one percentage, set once in the constructor and read through Percent.
 */
namespace Docs.Excel
{
    public class ProgressEventArgs
    {
        public ProgressEventArgs(float percent)
        {
            this.percent = percent;
        }
        private float percent;
        public float Percent
        {
            get
            {
                return percent;
            }
        }
    }
}
