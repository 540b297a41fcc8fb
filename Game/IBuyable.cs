/// <summary>
/// Anything a shop wrapper sells: found by its id and bound to the wrapper whose buy events it
/// answers.
/// </summary>
public interface IBuyable
{
    string getID();
    void init(ShopWrapper shopManager);
}
