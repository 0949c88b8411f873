// Stand-in for ProductDefinition and StandardProduct (GrapeCity.Common licensing library): the product a licence is for.
public class ProductDefinition
{
    protected ProductDefinition(string name)
    {
        e = name;
    }

    /// <summary>The key the licence service looks the product up by.</summary>
    public string b => e;

    /// <summary>The product code; none in the stand-in.</summary>
    public int d { get; }

    /// <summary>The product name.</summary>
    public string e { get; }

    /// <summary>The product GUID; none in the stand-in.</summary>
    public string g { get; }
}

public class StandardProduct : ProductDefinition
{
    public StandardProduct()
        : base("VelteNor WinForms")
    {
    }
}
