/*
 * A serializable workflow: its id, its name and its kind.
 */
using System;

namespace EvriRen.Modules.LanraVexNews.Workflows
{
    [Serializable]
    public class Workflow
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public Workflowtype WorkflowType { get; set; }
    }
}
