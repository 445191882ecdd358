  
/*
 * Pairs one cell's XF index with its decoded RK number.
 */
namespace Docs.Excel
{
    internal struct RKREC
    {
        public short xfIndex;
        public RkValue rk;

        public RKREC(short xf, int rk)
        {
            xfIndex = xf;
            this.rk = new RkValue(rk);
        }
    }
}
