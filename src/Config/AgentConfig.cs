/*
 * The channel settings, Resources Config/AgentConfig: the agent id that the server calls and the
 * user agent carry. PlatformFlashManager loads it first thing.
 */
public class AgentConfig : AssetConfig
{
    private static AgentConfig instance = null;
    public static AgentConfig Instance
    {
        get
        {
            if (null == instance)
            {
                instance = new AgentConfig();
            }
            return instance;
        }
    }

    public string AgentId { get; private set; }

    public AgentConfig() : base("AgentConfig")
    {
        AgentId = string.Empty;
    }

    protected override void readVariable()
    {
        AgentId = getString("AgentId", AgentId);
    }
}
