namespace Ixbeto.DORVIZA.Config
{
	/// <summary>
	/// Summary description for ProductEdition.
	/// </summary>
	public enum ProductEdition
	{
		/// <summary>
		/// Settings.HomeDocumentID groups Enterprise with Professional.
		/// </summary>
		Education,
		Professional,
		Standard,
		Local,
		Unknown,
		Enterprise
	}
}
