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

public enum Department
{
    Sales,
    Support
}

public class Employee
{
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public DateTime HireDate { get; set; }
    public decimal Salary { get; set; }
    public Department Department { get; set; }
    public string Team { get; set; }
    public bool Active { get; set; }
    public Address Address { get; set; }
}

public class OrderLine
{
    public string Product { get; set; }
    public int Qty { get; set; }
}

public class Order
{
    public int Id { get; set; }
    public IEnumerable<OrderLine> Lines { get; set; }
    public string Customer { get; set; }
}

public class Customer
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public Address Address { get; set; }
    public IEnumerable<OrderLine> Orders { get; set; }
}

/// <summary>
/// Has no configuration class, and a List collection.
/// </summary>
public class Invoice
{
    public int Id { get; set; }
    public List<OrderLine> Lines { get; set; }
}

public class Payment
{
    public string Payer { get; set; }
    public decimal Amount { get; set; }
    public decimal Balance { get; set; }
}

public class Meeting
{
    public string Topic { get; set; }
    public DateTime StartsAt { get; set; }
}

public class Contact
{
    public string Name { get; set; }
    public string Phone { get; set; }
}

/// <summary>
/// Has no configuration class: a reference to its own type, an array of values, an array collection
/// and a nested class with a list and a reference back to its parent.
/// </summary>
public class Branch
{
    public string Name { get; set; }
    public int[] Codes { get; set; }
    public Branch Parent { get; set; }
    public Office Office { get; set; }
    public OrderLine[] Lines { get; set; }
}

public class Office
{
    public string City { get; set; }
    public List<string> Phones { get; set; }
    public Branch Branch { get; set; }
}
