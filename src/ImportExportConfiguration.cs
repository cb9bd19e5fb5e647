using Priberex.ImportExport.Core.FluentInterface;
using Priberex.ImportExport.Core.Implementations;
using Priberex.ImportExport.Core.Internals;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Priberex.ImportExport.Core
{
	/// <summary>
	/// Base for a per-type mapping between T and spreadsheet columns. Columns are kept in the order
	/// they are added, and at most one collection entry may exist at a time.
	/// </summary>
	public abstract class ImportExportConfiguration<T>
		: IImportExportConfiguration<T>, IFluentInterface
		where T : class, new()
  {
    private string configurationName;
    private string fileName;
    private int sheetIndex;
    private string sheetName;
    private int addEmptyRows;
    private bool skipEmptyRows;
    private ILocalizationHelper localizationHelper;

    #region Properties

    string IImportExportConfiguration<T>.ConfigurationName
    {
      get
      {
        return configurationName;
      }
    }

    IColumnHeaderTextConvention IImportExportConfiguration<T>.ColumnHeaderTextConvention
    {
      get
      {
        return columnHeaderTextConvention;
      }
    }

    IColumnHeaderTextResolver IImportExportConfiguration<T>.ColumnHeaderTextResolver
    {
      get
      {
        return columnHeaderTextResolver;
      }
    }

    string IImportExportConfiguration<T>.FileName
    {
      get
      {
        return fileName;
      }
    }

    int IImportExportConfiguration<T>.AddEmptyRows
    {
      get
      {
        return addEmptyRows;
      }
    }

    DateTimeFormatInfo IImportExportConfiguration<T>.DateTimeFormatInfo
    {
      get
      {
        return dateTimeFormatInfo;
      }
    }

    IEnumerable<TextTransformation<T>> IImportExportConfiguration<T>.HeaderTextTransformations
    {
      get
      {
        return headerTextTransformations;
      }
    }

    int IImportExportConfiguration<T>.SheetIndex
    {
      get
      {
        return sheetIndex;
      }
    }

    string IImportExportConfiguration<T>.SheetName
    {
      get
      {
        return sheetName;
      }
    }

    bool IImportExportConfiguration<T>.SkipEmptyRows
    {
      get
      {
        return skipEmptyRows;
      }
    }

    #endregion

    private IList<IGenericPropertyConfiguration<T>> properties = new List<IGenericPropertyConfiguration<T>>();

    private IEnumerable<IComputedPropertyProcessor<T>> computedPropertyProcessors;

    #region FluentInterface

    /// <summary>
    /// Assegna un nome alla configurazione
    /// </summary>
    /// <param name="name">Il nome da assegnare</param>
    /// <returns>Un'istanza di IImportExportConfigurationWithName</returns>
    public IImportExportConfigurationWithName<T> HasName(string name)
    {
      // Stores only the name. Every later fluent step works on this same instance through the
      // returned wrapper, so settings accumulate here.
      configurationName = name;

      return new ImportExportConfigurationWithName<T>(this);
    }

    /// <summary>
    /// Assegna un nome di default alla configurazione
    /// </summary>
    /// <returns>Un'istanza di IImportExportConfigurationWithName</returns>
    public IImportExportConfigurationWithName<T> HasDefaultName()
    {
      // The default name is the simple type name, without its namespace.
      return HasName(typeof(T).Name);
    }

    /// <summary>
    /// Permette di impostare alcune opzioni globali
    /// </summary>
    /// <returns>Un'istanza di IGlobalOptions</returns>
    public IGlobalOptions<T> GlobalOptions()
    {
      return new GlobalOptions<T>(this);
    }
    
    /// <summary>
    /// Permette di impostare delle opzioni di esportazione
    /// </summary>
    /// <returns>Un'istanza di IExportOptions</returns>
    public IExportOptions<T> ExportOptions()
    {
      return new ExportOptions<T>(this);
    }

    /// <summary>
    /// Permette di impostare delle opzioni di importazione
    /// </summary>
    /// <returns>Un'istanza di IImportOptions</returns>
    public IImportOptions<T> ImportOptions()
    {
      return new ImportOptions<T>(this);
    }
    
    /// <summary>
    /// Aggiunge la proprietà di cui specificare un nome di default
    /// </summary>
    /// <typeparam name="TProperty">Il tipo della proprietà</typeparam>
    /// <param name="propertyName">L'espressione che mappa la proprietà</param>
    /// <returns>Un'istanza di ISingleValuePropertyConfigurationWithName</returns>
    public ISingleValuePropertyConfigurationWithName<T, TProperty> HasProperty<TProperty>(Expression<Func<T, TProperty>> propertyName)
    {
      return new SingleValuePropertyConfigurationWithName<T, TProperty>(this, propertyName);   
    }

    /// <summary>
    /// Aggiunge la proprietà di cui specificare il valore di default
    /// </summary>
    /// <typeparam name="TProperty">Il tipo della proprietà</typeparam>
    /// <param name="property">L'espressione che mappa la proprietà</param>
    /// <returns>Un'istanza di ISinglePropertyConfigurationWithValue</returns>
    public ISinglePropertyConfigurationWithValue<T, TProperty> HasPropertyWithDefaultValue<TProperty>(Expression<Func<T, TProperty>> property)
    {
      var propertyConfiguration = new SingleValuePropertyConfigurationWithName<T, TProperty>(this, property);
      // The expression is compiled once here, so the default-value delegate reuses it for every
      // row instead of recompiling per item.
      var propertyAccess = property.Compile();
      return propertyConfiguration.WithValue(item => propertyAccess(item));
    }

    /// <summary>
    /// Aggiunge una collezione di proprietà (RelationShip)
    /// </summary>
    /// <typeparam name="TCollection">Il tipo della collezione</typeparam>
    /// <param name="collection">L'espressione che mappa la collezione</param>
    /// <returns>Un'istanza di IMultiplePropertiesPropertyConfigurationWithCollection</returns>
    /// <exception cref="System.NotSupportedException">Non è consentito configurare l'esportazione di più di una collection associata all'oggetto configurato</exception>
    public IMultiplePropertiesPropertyConfigurationWithCollection<T, TCollection> HasCollection<TCollection>(Expression<Func<T, IEnumerable<TCollection>>> collection) where TCollection : class
    {
      // Only one collection may be configured. GetValuesFor sizes every row block from the first
      // collection it finds, so a second one would have no defined row count.
      if (properties.Any(p => (p is IMultiplePropertiesPropertyConfiguration<T>)))
      {
        throw new NotSupportedException("Non è consentito configurare l'esportazione di più di una collection associata all'oggetto configurato");
      }

      var property = new MultiplePropertiesPropertyConfiguration<T>();
      // The collection entry is added before its inner columns are configured. Its position in the
      // list therefore fixes where its columns appear among the others.
      AddProperty(property);

      return new MultiplePropertiesPropertyConfigurationWithCollection<T, TCollection>(property, collection);
    }

    /// <summary>
    /// Aggiunge una proprietà calcolata
    /// </summary>
    /// <typeparam name="TProperty">Il tipo della proprietà calcolata</typeparam>
    /// <param name="property">L'espressione che mappa la proprietà calcolata</param>
    /// <returns>Un'istanza di IComputedPropertyConfigurationWithName</returns>
    public IComputedPropertyConfigurationWithName<T, TProperty> HasComputedProperty<TProperty>(Expression<Func<T, TProperty>> property)
    {
      return new ComputedPropertyConfigurationWithName<T, TProperty>(this, property);
    }

    #endregion

    /// <summary>
    /// Inizializza una classe al fine delll'importazione
    /// </summary>
    /// <typeparam name="TImport">Il tipo della classe di importazione</typeparam>
    /// <returns>L'istanza della classe di importazione</returns>
    public TImport InitializeClass<TImport>() where TImport : class, new()
    {
      var instance = new TImport();

      // Only public reference-type properties that are not IEnumerable get an instance. Strings
      // are IEnumerable and are skipped, and collections are left null.
      var properties = typeof(TImport).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(property => property.PropertyType.IsClass && property.PropertyType.GetInterface(typeof(IEnumerable).FullName) == null);
      foreach (var property in properties)
      {
        // Each selected property type needs a public parameterless constructor. Otherwise
        // Activator throws and the instance is not returned.
        var propertyInstance = Activator.CreateInstance(property.PropertyType);
        property.SetValue(instance, propertyInstance);
      }

      return instance;
    }

    #region Internal

    internal void SetFileName(string fileName)
    {
      this.fileName = fileName;
    }

    internal void AddProperty(IGenericPropertyConfiguration<T> propertyConfiguration)
    {
      properties.Add(propertyConfiguration);
    }

    private readonly IList<TextTransformation<T>> headerTextTransformations = new List<TextTransformation<T>>();
    internal void AddHeaderTextTransformation(TextTransformationType textTransformationType)
    {
      // The predicate always returns true, so a header transformation added here applies to every
      // column.
      headerTextTransformations.Add(new TextTransformation<T>(textTransformationType, (oggetto, oggetti) => true));
    }
    internal void AddEmptyRows(int numberOfRows)
    {
      // Overwrites rather than adds, so calling this twice keeps only the last count.
      addEmptyRows = numberOfRows;
    }

    internal void SetSheetIndex(int index)
    {
      sheetIndex = index;
    }

    internal void SetSheetName(string sheetName)
    {
      this.sheetName = sheetName;
    }

    internal void SetSkipEmptyRows()
    {
      skipEmptyRows = true;
    }

    private DateTimeFormatInfo dateTimeFormatInfo = DateTimeFormatInfo.CurrentInfo;
    /// <summary>
    /// Permette di impostare il formato di visualizzazione delle date (e degli orari)
    /// </summary>
    /// <param name="dateTimeFormatInfo">Le informazioni sul formato</param>
    internal void SetDateTimeFormatInfo(DateTimeFormatInfo dateTimeFormatInfo)
    {
      this.dateTimeFormatInfo = dateTimeFormatInfo;
    }

    private IColumnHeaderTextConvention columnHeaderTextConvention = new DefaultColumnHeaderTextConvention();
    internal void SetColumnHeaderTextConvention(IColumnHeaderTextConvention convention)
    {
      columnHeaderTextConvention = convention;
    }

    private IColumnHeaderTextResolver columnHeaderTextResolver = new DefaultColumnHeaderTextResolver();
    internal void SetColumnHeaderTextResolver(IColumnHeaderTextResolver resolver)
    {
      columnHeaderTextResolver = resolver;
    }

    internal void LocalizeColumnHeaders(Assembly assembly)
    {
      // Until this is called localizationHelper stays null, and that null is what the header
      // resolver and the setters receive.
      localizationHelper = new LocalizationHelper(assembly);
    }

    #endregion

    /// <summary>
    /// Restituisce l'elenco dei testi di intestazione delle colonne mappate
    /// </summary>
    /// <returns>L'elenco dei testi di intestazione delle colonne mappate</returns>
    IEnumerable<string> IImportExportConfiguration<T>.GetColumnHeaderTexts(IExcludedColumnsConfiguration<T> excludedColumnsConfiguration)
    {
      foreach (var property in properties)
      {
        // Plain columns are filtered here against the excluded names. The collection entry instead
        // applies the exclusion list itself inside its own GetColumnHeaderTexts.
        if (!(property is IMultiplePropertiesPropertyConfiguration<T>))
        {
          var propertyName = (property as IPropertyConfiguration<T>).PropertyName;

          if (!excludedColumnsConfiguration.ExcludedColumnsNames.Contains(propertyName))
          {
            yield return columnHeaderTextResolver.GetColumnHeaderText(property as IPropertyConfiguration<T>, columnHeaderTextConvention, localizationHelper);
          }
        }
        else
        {
          foreach (var columnHeaderText in ((property as IMultiplePropertiesPropertyConfiguration<T>).GetColumnHeaderTexts(this, excludedColumnsConfiguration, localizationHelper)))
          {
            yield return columnHeaderText;
          }
        }
      }
    }

    /// <summary>
    /// Restituisce l'elenco dei valori delle proprietà per l'elemento
    /// </summary>
    /// <param name="validationValuesConfiguration">Informazioni di validazione</param>
    /// <returns>L'elenco dei valori delle proprietà per l'elemento</returns>
    IEnumerable<IEnumerable<PropertyValue>> IImportExportConfiguration<T>.GetValuesFor(T item, IEnumerable<T> items, IExcludedColumnsConfiguration<T> excludedColumnsConfiguration, IValidationValuesConfiguration<T> validationValuesConfiguration)
    {
      // Processors are built at the first item of a pass over items and kept for the rest of it,
      // so the running values carry from row to row. They exist only for top-level computed
      // columns: a computed column nested inside the collection has no processor, and the Single
      // lookup for it would throw.
      if (computedPropertyProcessors == null || ReferenceEquals(item, items.FirstOrDefault()))
      {
        computedPropertyProcessors = CreateComputedPropertyProcessors();
      }

      // Without a collection, each column yields a one-element list, which is one cell for this
      // item.
      if (properties.All(p => !(p is IMultiplePropertiesPropertyConfiguration<T>)))
      {
        foreach (var property in properties)
        {
          if (property is ISingleValuePropertyConfiguration<T>)
          {
            var propertyName = (property as ISingleValuePropertyConfiguration<T>).PropertyName;

            if (!excludedColumnsConfiguration.ExcludedColumnsNames.Contains(propertyName))
            {
              yield return new List<PropertyValue> { (property as ISingleValuePropertyConfiguration<T>).GetValue(item, items, this, validationValuesConfiguration) };
            }
          }
          else if (property is IComputedPropertyConfiguration<T>)
          {
            var computedPropertyConfiguration = (property as IComputedPropertyConfiguration<T>);
            var propertyName = computedPropertyConfiguration.PropertyName;
            if (!excludedColumnsConfiguration.ExcludedColumnsNames.Contains(propertyName))
            {
              // Single requires exactly one processor per computed configuration Id. Duplicate Ids
              // throw here.
              yield return new List<PropertyValue> { computedPropertyConfiguration.GetValue(item, items, computedPropertyProcessors.Single(p => p.PropertyConfigurationId == computedPropertyConfiguration.Id)) };
            }
          }
        }
      }
      else
      {
        // The first collection's item count sets the block height for this item. For example, 3
        // child items give 3 rows, and 0 items still give 1 row so the parent values appear. If
        // there is no collection column the cast gives null and this call throws.
        var valueCount = (SingleAndComputedAndMultipleValuesProperties.FirstOrDefault(p => (p is IMultipleValuesPropertyConfiguration<T>)) as IMultipleValuesPropertyConfiguration<T>).GetValues(item).Count();
        if (valueCount == 0)
        {
          valueCount = 1;
        }

        var result = new List<List<PropertyValue>>();

        foreach (var property in SingleAndComputedAndMultipleValuesProperties)
        {
          var values = new List<PropertyValue>();

          if (property is ISingleValuePropertyConfiguration<T>)
          {
            var propertyName = (property as ISingleValuePropertyConfiguration<T>).PropertyName;
            if (excludedColumnsConfiguration.ExcludedColumnsNames.Contains(propertyName))
            {
              continue;
            }

            var value = (property as ISingleValuePropertyConfiguration<T>).GetValue(item, items, this, validationValuesConfiguration);
            // Scalar values are repeated once per row, so a parent with 3 children repeats each
            // parent cell 3 times.
            for (var i = 0; i < valueCount; i++)
            {
              values.Add(value);
            }
          }
          else if (property is IComputedPropertyConfiguration<T>)
          {
            var computedPropertyConfiguration = (property as IComputedPropertyConfiguration<T>);
            var propertyName = computedPropertyConfiguration.PropertyName;
            if (excludedColumnsConfiguration.ExcludedColumnsNames.Contains(propertyName))
            {
              continue;
            }

            var value = computedPropertyConfiguration.GetValue(item, items, computedPropertyProcessors.Single(p => p.PropertyConfigurationId == computedPropertyConfiguration.Id));
            
            for (var i = 0; i < valueCount; i++)
            {
              values.Add(value);
            }
          }
          else if (property is IMultipleValuesPropertyConfiguration<T>)
          {
            var propertyName = (property as IMultipleValuesPropertyConfiguration<T>).PropertyName;
            // Collection columns are filtered by ExcludedCollectionColumnsNames, not by
            // ExcludedColumnsNames.
            if (excludedColumnsConfiguration.ExcludedCollectionColumnsNames.Contains(propertyName))
            {
              continue;
            }

            var multiplePropertyValues = (property as IMultipleValuesPropertyConfiguration<T>).GetValues(item);
            if (multiplePropertyValues.Any())
            {
              // When the collection has items, its values are used as they are, so this column's
              // length equals what GetValues returns rather than valueCount.
              values = new List<PropertyValue>(multiplePropertyValues);
            }
            else
            {
              // An empty collection still fills its single row with empty cells so every column
              // has the same height.
              for (var i = 0; i < valueCount; i++)
              {
                values.Add(PropertyValue.Empty());
              }
            }
          }

          // The full result is built before any value is yielded, so every GetValues call runs
          // before the caller sees the first column.
          result.Add(values);
        }
        
        foreach (var values in result)
        {
          yield return values;
        }
      }
    }

    /// <summary>
    /// Restituisce l'elenco delle definizioni per i valori delle proprietà
    /// </summary>
    /// <param name="validationValuesConfiguration">Informazioni di validazione</param>
    /// <returns>L'elenco delle definizioni per i valori delle proprietà</returns>
    IEnumerable<PropertyDefinition> IImportExportConfiguration<T>.GetDefinitionsFor(IExcludedColumnsConfiguration<T> excludedColumnsConfiguration, IValidationValuesConfiguration<T> validationValuesConfiguration)
    {
      var computedPropertyProcessors = CreateComputedPropertyProcessors();

      if (properties.All(p => !(p is IMultiplePropertiesPropertyConfiguration<T>)))
      {
        foreach (var property in properties)
        {
          if (property is ISingleValuePropertyConfiguration<T>)
          {
            var propertyName = (property as ISingleValuePropertyConfiguration<T>).PropertyName;
            if (!excludedColumnsConfiguration.ExcludedColumnsNames.Contains(propertyName))
            {
              yield return (property as ISingleValuePropertyConfiguration<T>).GetDefinition(this, validationValuesConfiguration);
            }
          }
          else if (property is IComputedPropertyConfiguration<T>)
          {
            var computedPropertyConfiguration = (property as IComputedPropertyConfiguration<T>);
            var propertyName = computedPropertyConfiguration.PropertyName;
            if (!excludedColumnsConfiguration.ExcludedColumnsNames.Contains(propertyName))
            {
              yield return computedPropertyConfiguration.GetDefinition(this, computedPropertyProcessors.Single(p => p.PropertyConfigurationId == computedPropertyConfiguration.Id));
            }
          }
        }
      }
      else
      {
        foreach (var property in SingleAndComputedAndMultipleValuesProperties)
        {
          if (property is ISingleValuePropertyConfiguration<T>)
          {
            var propertyName = (property as ISingleValuePropertyConfiguration<T>).PropertyName;
            if (!excludedColumnsConfiguration.ExcludedColumnsNames.Contains(propertyName))
            {
              yield return (property as ISingleValuePropertyConfiguration<T>).GetDefinition(this, validationValuesConfiguration);
            }
          }
          else if (property is IComputedPropertyConfiguration<T>)
          {
            var computedPropertyConfiguration = (property as IComputedPropertyConfiguration<T>);
            var propertyName = computedPropertyConfiguration.PropertyName;
            if (!excludedColumnsConfiguration.ExcludedColumnsNames.Contains(propertyName))
            {
              yield return computedPropertyConfiguration.GetDefinition(this, computedPropertyProcessors.Single(p => p.PropertyConfigurationId == computedPropertyConfiguration.Id));
            }
          }
          else if (property is IMultipleValuesPropertyConfiguration<T>)
          {
            var propertyName = (property as IMultipleValuesPropertyConfiguration<T>).PropertyName;
            // Collection definitions are filtered by ExcludedCollectionColumnsNames, as the headers
            // and values are, so definitions and values stay in step.
            if (!excludedColumnsConfiguration.ExcludedCollectionColumnsNames.Contains(propertyName))
            {
              yield return (property as IMultipleValuesPropertyConfiguration<T>).GetDefinition();
            }
          }
        }
      }
    }

    IEnumerable<PropertySetter<T>> IImportExportConfiguration<T>.GetSettersFor(IExcludedColumnsConfiguration<T> excludedColumnsConfiguration)
    {
      // Only single-value columns get setters. Computed and collection columns are never written
      // back on import.
      foreach (var property in SingleAndComputedAndMultipleValuesProperties)
      {
        if (property is ISingleValuePropertyConfiguration<T>)
        {
          var propertyName = (property as ISingleValuePropertyConfiguration<T>).PropertyName;
          if (!excludedColumnsConfiguration.ExcludedColumnsNames.Contains(propertyName))
          {
            yield return (property as ISingleValuePropertyConfiguration<T>).GetSetter(this, localizationHelper);
          }
        }
      }
    }

    /// <summary>
    /// Rimuove una proprietà
    /// </summary>
    /// <typeparam name="TProperty">Il tipo della proprietà da rimuovere</typeparam>
    /// <param name="property">L'espressione che mappa la proprietà da rimuovere</param>
    protected void RemoveProperties<TProperty>(Expression<Func<T, TProperty>> property)
    {
      var propertyToBeRemoved = PropertyConfigurationBuilder.BuildProperty<T, TProperty>(property);

      // Every configuration with the same property name is removed, not just the first. The list
      // is replaced rather than edited in place, so enumerators over the old list are not
      // affected.
      properties = new List<IGenericPropertyConfiguration<T>>(properties.Except(properties.OfType<IPropertyConfiguration<T>>().Where(p => (p.PropertyName == propertyToBeRemoved.PropertyName))));
    }
    
    /// <summary>
    /// Cerca una proprietà precedentemente aggiunta
    /// </summary>
    /// <typeparam name="TProperty">Il tipo della proprietà da cercare</typeparam>
    /// <param name="property">L'espressione che mappa la proprietà da cercare</param>
    /// <returns>Un'istanza di ISinglePropertyConfigurationWithValue relativa alla configurazione della proprietà da cercare</returns>
    protected ISinglePropertyConfigurationWithValue<T, TProperty> FindProperty<TProperty>(Expression<Func<T, TProperty>> property)
    {
      var propertyToFind = PropertyConfigurationBuilder.BuildProperty<T, TProperty>(property);
      // Only single-value columns are searched. If none matches, foundProperty is null and is
      // still wrapped and returned.
      var foundProperty = properties.OfType<SingleValuePropertyConfiguration<T>>().FirstOrDefault(p => p.PropertyName == propertyToFind.PropertyName);

      return new SinglePropertyConfigurationWithValue<T, TProperty>(this, foundProperty);
    }

    /// <summary>
    /// Cerca una particolare proprietà
    /// </summary>
    /// <returns>Un'istanza di IMultiplePropertiesPropertyConfiguration relativa alla configurazione della proprietà da cercare</returns>
    protected IMultiplePropertiesPropertyConfiguration<T> FindMultiplePropertiesPropertyConfiguration()
    {
      // The result is cast to the concrete class, so a different implementation of the interface
      // comes back as null.
      return properties.FirstOrDefault(p => (p is IMultiplePropertiesPropertyConfiguration<T>)) as MultiplePropertiesPropertyConfiguration<T>;
    }

    /// <summary>
    /// Aggiunge una proprietà vuota
    /// </summary>
    /// <returns>Un'istanza di IMultiplePropertiesPropertyConfiguration relativa alla configurazione della proprietà da aggiungere</returns>
    protected IMultiplePropertiesPropertyConfiguration<T> AddCollectionProperty()
    {
      // Same one-collection rule as HasCollection.
      if (properties.Any(p => (p is IMultiplePropertiesPropertyConfiguration<T>)))
      {
        throw new NotSupportedException("Non è consentito configurare l'esportazione di più di una collection associata all'oggetto configurato");
      }

      var property = new MultiplePropertiesPropertyConfiguration<T>();
      AddProperty(property);

      return property;
    }

    /// <summary>
    /// Rimuove una collezione di proprietà
    /// </summary>
    protected void RemoveCollectionProperty()
    {
      var collectionProperty = properties.FirstOrDefault(p => (p is IMultiplePropertiesPropertyConfiguration<T>));
      if (collectionProperty != null)
      {
        properties.Remove(collectionProperty);
      }
    }

    private IEnumerable<IGenericPropertyConfiguration<T>> SingleAndComputedAndMultipleValuesProperties
    {
      // Flattens the collection entry into its inner columns in place, which keeps their position
      // relative to the other columns.
      get
      {
        foreach (var property in properties)
        {
          if (property is IMultiplePropertiesPropertyConfiguration<T>)
          {
            foreach (var p in (property as IMultiplePropertiesPropertyConfiguration<T>).PropertyConfigurations)
            {
              yield return p;
            }
          }
          else
          {
            yield return property;
          }
        }
      }
    }

    private IEnumerable<IComputedPropertyProcessor<T>> CreateComputedPropertyProcessors()
    {
      var result = new List<IComputedPropertyProcessor<T>>();

      // Only top-level computed columns get a processor.
      foreach (var computedPropertyConfiguration in properties.Where(p => (p is IComputedPropertyConfiguration<T>)).Cast<IComputedPropertyConfiguration<T>>())
      {
        result.Add(new ComputedPropertyProcessor<T>(computedPropertyConfiguration));
      }

      return result;
    }

    Type IFluentInterface.GetType()
    {
      return GetType();
    }
  }
}
