/// <summary>
/// Holds one FloodNode for every world cell in a WorldWidth by WorldHeight grid, indexed by world
/// coordinates. GetOne builds a graph and fills it through Init. Clear and GetNode need Init to
/// have run first, since nodes is null until then. Clear resets every node in place rather than
/// reallocating. Coordinates outside the grid throw the array's IndexOutOfRangeException.
/// </summary>
public class FloodGraph
{
    public FloodNode[,] nodes;

    public void Clear()
    {
        for (int i = 0; i < GlobalVars.WorldWidth; i++)
        {
            for (int j = 0; j < GlobalVars.WorldHeight; j++)
            {
                nodes[i, j].Reset();
            }
        }
    }

    public FloodNode GetNode(int worldX, int worldY)
    {
        return nodes[worldX, worldY];
    }

    public static FloodGraph GetOne()
    {
        FloodGraph floodGraph = new FloodGraph();
        floodGraph.Init();
        return floodGraph;
    }

    public void Init()
    {
        nodes = new FloodNode[GlobalVars.WorldWidth, GlobalVars.WorldHeight];
        for (int i = 0; i < GlobalVars.WorldWidth; i++)
        {
            for (int j = 0; j < GlobalVars.WorldHeight; j++)
            {
                nodes[i, j] = FloodNode.GetOne(i, j);
            }
        }
    }
}
