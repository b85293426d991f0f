/// <summary>
/// Per-cell state for a flood search: the cell's world position, a visited flag and parent link,
/// cell flags such as blocked, gate, road and wall, and two costs. Reset clears every flag, drops
/// the parent, sets costFromStart to int.MaxValue and costToEnd to 0. It leaves worldX and worldY
/// alone, so positions survive FloodGraph.Clear. As an IWeightedObject, the node's weight is
/// costToEnd: GetWeight and SetWeight read and write only that field. GetGridCode asks the world
/// for the grid codes of the single-cell area from (worldX, worldY) to (worldX+1, worldY+1).
/// </summary>
public class FloodNode : IWeightedObject
{
    public bool visited;
    public int worldX;
    public int worldY;
    public FloodNode parent;
    public bool blocked;
    public bool building;
    public bool gate;
    public bool road;
    public bool expansion;
    public bool wall;
    public bool partial;
    public bool isFinalDestination;
    public int costFromStart;
    public int costToEnd;

    public int GetGridCode()
    {
        return Main.GetInstance().GetWorld().GetGridCodesInArea(worldX, worldY, worldX + 1, worldY + 1);
    }

    public static FloodNode GetOne(int worldX, int worldY)
    {
        FloodNode floodNode = new FloodNode();
        floodNode.Reset();
        floodNode.worldX = worldX;
        floodNode.worldY = worldY;
        return floodNode;
    }

    public override int GetWeight()
    {
        return costToEnd;
    }

    public void Reset()
    {
        gate = false;
        wall = false;
        expansion = false;
        visited = false;
        parent = null;
        building = false;
        road = false;
        partial = false;
        blocked = false;
        isFinalDestination = false;
        costFromStart = int.MaxValue;
        costToEnd = 0;
    }

    public override void SetWeight(int newWeight)
    {
        costToEnd = newWeight;
    }
}
