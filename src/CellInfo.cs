/// <summary>
/// Plain record of one cell's item id, count, cell index and empty flag, which Saver turns into
/// JSON.
/// </summary>
public class CellInfo
{
    public int _itemId;
    public int _count;
    public int _cellId;
    public bool _isEmpty;

    public void init(int count, int itemId, int cellID, bool isEmpty)
    {
        _count = count;
        _itemId = itemId;
        _cellId = cellID;
        _isEmpty = isEmpty;
    }
}
