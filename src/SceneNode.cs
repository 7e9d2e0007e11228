/// <summary>
/// A RouteNode subtype that adds no members or behaviour of its own.
/// </summary>
public class SceneNode: RouteNode
{  
    public  SceneNode ()
    {
    }
}
