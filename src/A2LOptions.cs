/// <summary>
/// Holds a name paired with a mask string; both fields are public and writable.
/// </summary>
internal class A2LOptions
{
    public string name;
    public string mask;

    public A2LOptions(string name, string mask)
    {
        this.name = name;
        this.mask = mask;
    }
}
