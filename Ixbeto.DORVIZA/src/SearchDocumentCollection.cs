/*
 * Typed list of SearchDocument results that SortByRank can reorder in place. Add and the indexer
 * write straight to InnerList, which skips CollectionBase's hooks. Linking callers must carry a
 * strong name with the attribute's public key.
 */
namespace Ixbeto.DORVIZA
{
    using System;
    using System.Collections;
    using System.Net.Mail;
    using System.Windows.Forms;
    using System.Web;
    using Ixbeto.DORVIZA.Config;
    using HtmlAgilityPack;
    using Data = Ixbeto.DORVIZA.Data;
    using Microsoft.Office.Interop.Word;
    using ICSharpCode.SharpZipLib.Zip;

    /// <summary>
    /// Summary description for SearchDocumentCollection.
    /// </summary>
    [System.Security.Permissions.StrongNameIdentityPermission(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey="002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0"+
        "446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249"+
        "c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b859071"+
        "78bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
    public class SearchDocumentCollection : CollectionBase
    {
        /// <summary>
        /// Add
        /// </summary>
        public void Add (SearchDocument doc)
        {
            this.InnerList.Add(doc);
        }

        /// <summary>
        /// SortByRank
        /// </summary>
        public void SortByRank()
        {
            // Sorts with the default comparer, so the order comes from each SearchDocument's
            // CompareTo. If the elements aren't IComparable the call throws
            // InvalidOperationException. The sort is not stable, so items with equal ranks may
            // swap places.
            this.InnerList.Sort();
        }

        public SearchDocument this [int index]
        {
            get
            {
                return (SearchDocument)InnerList[index];
            }
            set
            {
                this.InnerList[index] = value;
            }
        }
    }
}
