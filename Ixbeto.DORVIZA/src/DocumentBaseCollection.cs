/*
 * Typed list of DocumentBase objects. Each member here goes straight to InnerList, so
 * CollectionBase's validate, insert and set hooks are skipped. The attribute limits linking
 * callers to assemblies signed with the given public key.
 */
namespace Ixbeto.DORVIZA
{
    using System;
    using System.Collections;

    /// <summary>
    /// Summary description for DocumentBaseCollection.
    /// </summary>
    [System.Security.Permissions.StrongNameIdentityPermission(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey="002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0"+
        "446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249"+
        "c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b859071"+
        "78bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
    public class DocumentBaseCollection : CollectionBase
    {
        public void Add (DocumentBase doc)
        {
            this.InnerList.Add(doc);
        }

        /// <summary>
        /// Appends the items of docs after the existing ones, keeping their order; a null docs
        /// throws.
        /// </summary>
        public void AddRange(DocumentBaseCollection docs)
        {
            this.InnerList.AddRange(docs);
        }

        public bool Contains(DocumentBase doc)
        {
            // Matches by Equals, which is reference equality unless DocumentBase overrides it.
            return this.InnerList.Contains(doc);
        }

        public DocumentBase this [int index]
        {
            get
            {
                return (DocumentBase)InnerList[index];
            }
            set
            {
                this.InnerList[index] = value;
            }
        }
    }
}
