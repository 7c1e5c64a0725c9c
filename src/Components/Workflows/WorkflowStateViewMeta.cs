using System;

namespace EvriRen.Modules.LanraVexNews.Workflows
{
    [Serializable]
    public class WorkflowStateViewMeta
    {
    }
}
