/*
 * Searches the documents of one methodology and returns them as SearchDocument objects with a
 * Rank. Search splits the input into words with handleQuotes and builds four queries with
 * CreateSearchSQL, for content, summary, keywords and name. It merges their results into one table
 * keyed on ID, so a document found by several queries appears once. The rows are sorted by name
 * and each fills a SearchDocument through Inflate, and CompareTo orders the results by Rank.
 */
using System;
using System.Collections;
using System.Data;
using System.Security.Permissions;
using System.Text;
using Ixbeto.DORVIZA.Data;

namespace Ixbeto.DORVIZA
{
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "002400000480000094000000060200000024000052534131000400000100010041cd494544125e95378af0446825390ed2b4c89846473411cf16cf6bd42465bd8b676b00d31d81549c696636cc673c42cb249c6d1382d62b871d2d08d602b2ce5c75dc4991adad5a5f4fc01d8eabdb58b4d3476b6c22b85907178bad34b14a05b2959a98035c39ad8aacf3c82a3da5c26dac2cb014f7ba83e67caa26c3da7ca3")]
	public class SearchDocument : DocumentBase, IComparable
	{
		private int _rank;

		internal SearchDocument(){}

		public SearchDocument(int id) : base(id){}

		/// <summary>
		/// An unclosed quote makes handleQuotes return null and CreateSearchSQL return null, so the
		/// search yields an empty collection. Only the first query is checked because all four get
		/// the same words.
		/// </summary>
		public static SearchDocumentCollection Search(string term, int methodologyID)
		{
			string[] words = handleQuotes(term);

			
			string sql = CreateSearchSQL(words, SearchResultFrom.Content, methodologyID);
			if(sql == null)
			{
				return new SearchDocumentCollection();
			}
			DataSet ds1 = getDataSet(sql);

			sql = CreateSearchSQL(words, SearchResultFrom.Summary, methodologyID);
			DataSet ds2 = getDataSet(sql);

			sql = CreateSearchSQL(words, SearchResultFrom.Keywords, methodologyID);
			DataSet ds3 = getDataSet(sql);

			sql = CreateSearchSQL(words, SearchResultFrom.Name, methodologyID);
			DataSet ds4 = getDataSet(sql);

			// With ID as primary key and preserveChanges false, a merged row replaces the row with
			// its ID, so a document matched by content and name keeps the Rank of the name query,
			// which is merged last.
			ds1.Merge(ds2, false, MissingSchemaAction.Ignore);
			ds1.Merge(ds3, false, MissingSchemaAction.Ignore);
			ds1.Merge(ds4, false, MissingSchemaAction.Ignore);
			ds1.AcceptChanges();

			DataView view = null;
			if(ds1.Tables.Count > 0)
			{
				view = new DataView(ds1.Tables[0], "", "Name ASC", DataViewRowState.CurrentRows);
			}
			SearchDocumentCollection docs = new SearchDocumentCollection();
			if(view != null)
			{
				SearchDocument doc;
				foreach(DataRowView rowView in view)
				{
					doc = new SearchDocument();

					doc.Inflate(rowView.Row);
					docs.Add(doc);
				}
			}
				
			ds4.Dispose();
			ds3.Dispose();
			ds2.Dispose();
			ds1.Dispose();

			return docs;
		}

		protected internal void Inflate(DataRow data)
		{
			this.ID = Convert.ToInt32( data["ID"] );
			this.Name = Convert.ToString( data["Name"] );
			this.FileName = Convert.ToString( data["FileName"] );
			// A NULL ParentID or DocumentTypeID becomes -1, cast to ContentType for the type.
			this.ParentID =  (data["ParentID"] != System.DBNull.Value)
                ? Convert.ToInt32( data["ParentID"] ) : -1 ;

			this.DocumentType = (ContentType) ((data["DocumentTypeID"] != System.DBNull.Value)
                ? Convert.ToInt32(data["DocumentTypeID"]) : -1);

			this._rank = Convert.ToInt32(data["Rank"]);
		}

		public int Rank
		{
			get{ return this._rank; } 
		}

		#region Private

		/// <summary>
		/// The ID key set here lets Search merge rows per document; the query must return at least
		/// one table.
		/// </summary>
		private static DataSet getDataSet(string sql)
		{
			DataSet ds = Access.ExecuteDataSet(sql);
			DataTable table = ds.Tables[0];
			table.PrimaryKey = new DataColumn[1]{ds.Tables[0].Columns["ID"]};

			return ds;
		}
		#endregion

		#region Protected

		/// <summary>
		/// Returns null only when words is null, and Rank holds the numeric value of from. Content,
		/// name and summary search DocumentIndex entries with all words joined as one phrase, so
		/// big data and tools give LIKE '%big data tools%'. Any other value queries Document
		/// directly with one LIKE per word on the column named after the member, so every word must
		/// appear.
		/// </summary>
		protected internal static string CreateSearchSQL(string[] words,
			SearchResultFrom from, int methodologyID)
		{
			if(words == null)
				return null;

			StringBuilder builder = new StringBuilder();


			switch(from)
			{
				case SearchResultFrom.Content:
					builder.AppendFormat(
						"SELECT ID, Name, FileName, ParentID, DocumentTypeID, {0} as Rank FROM Document ",
						(int)from);

					builder.AppendFormat("WHERE ID IN (SELECT DocumentID FROM DocumentIndex WHERE IsSearchable = True AND MethodologyID = {0} AND 1=1",
						methodologyID);

					builder.AppendFormat(
						" AND ContentText LIKE '%{0}%'", 
						Access.SafeText(string.Join(" ", words)));

					builder.Append(")");
					break;

				case SearchResultFrom.Name:
					builder.AppendFormat("SELECT ID, Name, FileName, ParentID, DocumentTypeID, {0} as Rank FROM Document ",
						(int)from);

					builder.AppendFormat("WHERE ID IN (SELECT DocumentID FROM DocumentIndex WHERE IsSearchable = True AND MethodologyID = {0} AND 1=1",
						methodologyID);
					builder.AppendFormat(
						" AND Name LIKE '%{0}%'", 
						Access.SafeText(string.Join(" ", words)));

					builder.Append(")");
					break;

				case SearchResultFrom.Summary:
					builder.AppendFormat(
						"SELECT ID, Name, FileName, ParentID, DocumentTypeID, {0} as Rank FROM Document ",
						(int)from);

					builder.AppendFormat("WHERE ID IN (SELECT DocumentID FROM DocumentIndex WHERE IsSearchable = True AND MethodologyID = {0} AND 1=1", methodologyID);
					builder.AppendFormat(" AND Summary LIKE '%{0}%'", Access.SafeText(string.Join(" ", words)));
					
					builder.Append(")");
					break;

				default:
					builder.AppendFormat(
						"SELECT ID, Name, FileName, ParentID, DocumentTypeID, {0} as Rank FROM Document ",
						(int)from);

					builder.AppendFormat(
						"WHERE IsSearchable = True AND MethodologyID = {0} AND 1=1", 
						methodologyID);

					foreach(string word in words)
					{
						builder.Append(" AND ");
						builder.Append(from.ToString());
						builder.AppendFormat(" LIKE '%{0}%'", word);
					}
					
					break;

			}
			
	

			return builder.ToString();
		}

		#endregion

		#region Private

		/// <summary>
		/// Splits at spaces after doubling apostrophes and removing question marks; term must not
		/// be null. For "big data" tools, the inner loop starts at the opening word again and skips
		/// it, because its last quote is not at its end. It then adds data" and stops, so the
		/// result is big data and tools.
		/// </summary>
		private static string[] handleQuotes(string term)
		{
			term = term.Replace("'", "''");
			term = term.Replace("?", "");

			

			string[] centerWords = term.Split(' ');
			ArrayList terms = new ArrayList();

			int i;
			string s;
			char c;
			int pos;
			ArrayList quoteList;
			bool found;
			int j;
			string w;
			int pos1;
			string wordCombo;
			for(i = 0; i < centerWords.Length; i++)
			{
				s = centerWords[i].Trim();

				c = '"';
				pos = s.IndexOf(c);
				if(pos == -1)
				{
					terms.Add(s);
				}
				else if(pos == 0)
				{
					quoteList = new ArrayList();
					quoteList.Add(s);

					if(s.LastIndexOf('"') != s.Length - 1)
					{
						found = false;
						for(j = i; j < centerWords.Length; j++)
						{
							w = centerWords[j].Trim();

							pos1 = w.LastIndexOf(c);
							if(pos1 == -1)
							{
								quoteList.Add(w);
							}
							else if(pos1 == w.Length - 1)
							{
								quoteList.Add(w);
								i = j;
								found = true;
								break;
							}
						}

						if(!found)
							return null;
					}

					wordCombo = string.Join(" ", (string[])quoteList.ToArray(typeof(string)));
					//replace quotes
					terms.Add(wordCombo.Replace("\"",""));
				}
				else
				{
					// A quote later in a word, such as a stray closing one, is dropped from it.
					terms.Add(s.Replace("\"",""));
				}
			}

			return (string[])terms.ToArray(typeof(string));
		}

		#endregion

		#region IComparable Members

		/// <summary>
		/// Orders by Rank ascending, and any other argument, null included, throws
		/// ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if(obj is SearchDocument)
			{
				SearchDocument match = (SearchDocument) obj;
				return this._rank.CompareTo(match.Rank);
			}
			else
				throw new ArgumentException("object is not a SearchDocument");
		}

		#endregion
	}
}
