/*
 * Adds a five-dependency node to the task graph through either an async or a synchronous delegate.
 * Both overloads wrap the delegate in a function over the graph's object array and register it as
 * a TaskNode<TResult> sharing this builder's node data.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils.TasksGraph
{
    public struct TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5>
    {
        private readonly TaskNodeData _nodeData;

        /// <summary>
        /// Chaining to this() zero-initializes the struct before the node data is stored.
        /// </summary>
        public TaskNodeBuilder(TaskNodeData nodeData) : this()
        {
            _nodeData = nodeData;
        }

        public void Result<TResult>(Func<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, Task<TResult>> resultTask)
        {
            // An unset identity becomes TResult's full type name, for example System.String; a
            // preset one is kept.
            if (_nodeData.Identity == null)
                _nodeData.Identity = typeof(TResult).FullName;
            // objects[0] through objects[4] map in order to TDependence1 through TDependence5, and
            // a mismatched element fails its cast when the node runs.
            _nodeData.GraphBuilder.Add(new TaskNode<TResult>(objects => resultTask((TDependence1) objects[0], (TDependence2) objects[1], (TDependence3) objects[2], (TDependence4) objects[3], (TDependence5) objects[4]), _nodeData));
        }

        public void Result<TResult>(Func<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TResult> result)
        {
            if (_nodeData.Identity == null)
                _nodeData.Identity = typeof(TResult).FullName;
            _nodeData.GraphBuilder.Add(new TaskNode<TResult>(objects => result((TDependence1) objects[0], (TDependence2) objects[1], (TDependence3) objects[2], (TDependence4) objects[3], (TDependence5) objects[4]), _nodeData));
        }
    }
}
