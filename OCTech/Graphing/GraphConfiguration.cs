namespace OCTech.Graphing;

/// <summary>
/// The layout of the graphs of a log.
/// </summary>
public class GraphConfiguration
{
    /// <summary>Copies another configuration.</summary>
    public virtual void CopyFrom(GraphConfiguration configuration)
    {
    }
}

/// <summary>
/// The settings of one graph.
/// </summary>
public class GraphSettings
{
    /// <summary>Copies other settings.</summary>
    public virtual void CopyFrom(GraphSettings settings)
    {
    }
}
