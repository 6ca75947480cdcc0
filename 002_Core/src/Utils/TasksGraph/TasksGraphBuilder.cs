/*
 * Collects nodes in a dictionary keyed by identity or name. Run then gives each node the complete
 * dictionary to resolve its dependencies, plus the shared logger and cancellation token. Finally
 * it awaits every node's Task and returns the dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using XLog;

namespace Core.Utils.TasksGraph
{
    public class TasksGraphBuilder
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("TasksGraph");
        private readonly Dictionary<string, TaskNode> _nodes = new Dictionary<string, TaskNode>();

        public TaskNodeBuilder Node(string name) => new TaskNodeBuilder(new TaskNodeData(name, this));

        /// <summary>
        /// Dictionary.Add throws ArgumentException when two nodes share a key.
        /// </summary>
        public void Add(TaskNode node) => _nodes.Add(node.NodeData.Identity ?? node.NodeData.Name, node);

        public async Task<IReadOnlyDictionary<string, TaskNode>> Run(CancellationToken cancellationToken = default)
        {
            // All nodes must be added before Run, because BuildDependencies looks parents up in
            // this dictionary.
            foreach (var node in _nodes.Values)
            {
                node.BuildDependencies(_nodes);
                node.AddLogger(Log);
                node.AddCancellationToken(cancellationToken);
            }
            // Each Task is read only after every node is set up; WhenAll faults if any node
            // faults.
            await Task.WhenAll(_nodes.Values.Select(n => n.Task).ToArray());
            return _nodes;
        }
    }
}
