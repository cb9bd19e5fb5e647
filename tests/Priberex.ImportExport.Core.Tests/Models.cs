using System;
using System.Collections.Generic;

namespace Priberex.ImportExport.Core.Tests;

public class Address
{
    public string City { get; set; }
}

/// <summary>
/// Has no configuration class: the provider builds one by convention.
/// </summary>
public class Person
{
    public string FirstName { get; set; }
    public int Age { get; set; }
    public DateTime BirthDate { get; set; }
    public Address Address { get; set; }
}
