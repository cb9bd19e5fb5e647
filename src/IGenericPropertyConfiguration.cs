namespace Priberex.ImportExport.Core;

/// <summary>
/// Common base of the single, computed and collection column configurations, kept together in one
/// list in column order.
/// </summary>
public interface IGenericPropertyConfiguration<T> where T : class, new()
{
}
