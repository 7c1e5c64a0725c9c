/*
 * A workflow as listed, with the number of states it has.
 */
using System;

namespace EvriRen.Modules.LanraVexNews.Workflows
{
    [Serializable]
    public class WorkflowViewMeta : Workflow
    {
        public int NumberOfStates { get; set; }
    }
}
