/*
 * Typed list of Methodology objects kept in InnerList in insertion order; nulls are accepted.
 */
namespace Ixbeto.DORVIZA
{
    using System.Collections;
	using System.Web;
	using Data = Ixbeto.DORVIZA.Data;
    using System.Windows.Forms;

	/// <summary>
	/// Collection of Methodology objects
	/// </summary>
    public class MethodologyCollection : CollectionBase
    {
        public void Add(Methodology m)
        {
            this.InnerList.Add(m);
        }

        public Methodology this[int index]
        {
            get
            {
                return (Methodology)InnerList[index];
            }
            // Only replaces an existing slot; an index at or past Count throws instead of
            // appending.
            set
            {
                this.InnerList[index] = value;
            }
        }
    }
}
