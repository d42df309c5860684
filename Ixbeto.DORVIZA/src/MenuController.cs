/*
 * Builds menu item collections from rows of the Document table, in Sequence order. One query reads
 * the root documents of a given type and methodology, and another reads the direct children of one
 * document. Both can leave out rows that have a ShortcutID. Each row's ID and Name are wrapped in
 * a BaseDORVIZAMenuItem, together with the caller's methodology ID, name and type.
 */
using System;
using Ixbeto.DORVIZA.Data;

namespace Ixbeto.DORVIZA
{
	/// <summary>
	/// Summary description for MenuController.
	/// </summary>
    [System.Security.Permissions.StrongNameIdentityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
    public class MenuController
	{
        public static DORVIZAMenuItemCollection GetTopLevel(ContentType docType, int methodologyID, string methName, bool userDB, bool excludeShortcuts)
        {
            var items = new DORVIZAMenuItemCollection();

            // The values are formatted straight into the SQL text, and the enum is cast to its
            // number. For example, type value 3 with methodology 7 gives DocumentTypeID = 3 AND
            // MethodologyID = 7.
            string SQL = string.Format("SELECT ID, Name FROM Document WHERE ParentID IS NULL AND DocumentTypeID = {0} AND MethodologyID = {1} ORDER BY Sequence ASC",
                (int)docType, methodologyID);

            // This replaces the whole query with one that also requires ShortcutID IS NULL.
            if (excludeShortcuts)
            {
                SQL = string.Format("SELECT ID, Name FROM Document WHERE ParentID IS NULL AND DocumentTypeID = {0} AND MethodologyID = {1} AND ShortcutID IS NULL ORDER BY Sequence ASC",
                    (int)docType, methodologyID);
            }
            // userDB is handed to the data layer unchanged.
            var reader =  Ixbeto.DORVIZA.Data.Access.ExecuteReader(SQL, userDB);
            
            BaseDORVIZAMenuItem item;

            // The reader is disposed when the loop ends or if reading throws. When no rows match,
            // an empty collection is returned.
            using (reader)
            {
                while (reader.Read())
                {
                    // Only ID and Name come from the row. The other values come from the
                    // arguments, so every item shares them.
                    item = new BaseDORVIZAMenuItem(Convert.ToInt32(reader["ID"]), methodologyID, Convert.ToString(reader["Name"]), methName, docType);
                    items.Add(item);
                }
            }
            return items;
        }

        public static DORVIZAMenuItemCollection GetChildren(int docID, ContentType docType, int methodologyID, string methName, bool excludeShortcuts)
        {
            var items = new DORVIZAMenuItemCollection();

            // Children are matched only by ParentID. docType and methodologyID are not filtered
            // on; they are only copied into each item.
            string SQL = string.Format("SELECT ID, Name FROM Document WHERE ParentID = {0} ORDER BY Sequence ASC", docID);

            if (excludeShortcuts)
            {
                SQL = string.Format("SELECT ID, Name FROM Document WHERE ParentID = {0} AND ShortcutID IS NULL ORDER BY Sequence ASC", docID);
            }
            // The data layer's flag is always true here, unlike in GetTopLevel, where the caller
            // chooses it.
            var reader =  Ixbeto.DORVIZA.Data.Access.ExecuteReader(SQL, true);
            
            BaseDORVIZAMenuItem item;

            using (reader)
            {
                while (reader.Read())
                {
                    item = new BaseDORVIZAMenuItem(Convert.ToInt32(reader["ID"]), methodologyID, Convert.ToString(reader["Name"]), methName, docType);
                    items.Add(item);
                }
                // Returning inside the using block still disposes the reader on the way out.
                return items;
            }
        }
    }
}
