namespace Ixbeto.DORVIZA.Config
{
	/// <summary>
	/// Enumerates all the possible release editions of the product.
	/// </summary>
	public enum ProductEdition
	{
		/// <summary>
		/// Sentinel below zero, so Educational takes 0 and later editions count upward.
		/// </summary>
		Unknown = -1,
		Educational,
		/// <summary>
		/// Settings.HomeDocumentID groups Enterprise with Professional.
		/// </summary>
		Education,
		Professional,
		Standard,
		Local,
		Enterprise,
		Start,
		Premium,
		Free,
		Pro,
		AudioEnabled,
		Publisher,
		LocalPublisher,
		DORVIZA_LITE,
		DORVIZA_CLASSROOM
	}
}
