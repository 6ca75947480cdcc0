/*
 * Fluent builders that describe one graph node before the node exists. Every builder struct wraps
 * the same TaskNodeData reference, so calls on any copy record into one shared description. Each
 * typed DependsOn appends a result parent and returns a builder with one more type parameter, so
 * the final Result delegate receives the parents' values, cast from the argument array in the same
 * order. A Result call creates the TaskNode or TaskNode<TResult> and hands it to the graph
 * builder; without a set identity, a typed result registers under its result type's full name,
 * which a typed DependsOn also looks up by default.
 */
using System;
using System.Threading.Tasks;

namespace Core.Utils.TasksGraph
{
    public struct TaskNodeBuilder
    {
        private readonly TaskNodeData _nodeData;

        public TaskNodeBuilder(TaskNodeData nodeData) : this()
        {
            _nodeData = nodeData;
        }

        /// <summary>
        /// Replaces the default type-based identity, so two nodes with the same result type can
        /// coexist and dependants can name one explicitly.
        /// </summary>
        public TaskNodeBuilder Identity(string identity)
        {
            _nodeData.Identity = identity;
            return this;
        }
        
        /// <summary>
        /// Registers resultTask as a separate parameterless node and makes it the first result
        /// parent of this node. The identity comes from Type.ToString plus a suffix, not FullName:
        /// for TResult int it is "System.Int32_LongRunning".
        /// </summary>
        public TaskNodeBuilder<TResult> With<TResult>(
            string name, Func<Task<TResult>> resultTask) 
        {
           
           string dependency1Identity = typeof(TResult) + "_LongRunning";
            
            // The helper gets its own builder from GraphBuilder under name; its identity is set
            // before Result, so Result keeps it instead of the type name.
            _nodeData.GraphBuilder.Node(name)
                .Identity(dependency1Identity)
                .Result(resultTask);
            _nodeData.AddResultParent(dependency1Identity);

          
            
            return new TaskNodeBuilder<TResult>(_nodeData);
        }
        
        /// <summary>
        /// With no identity given, the parent is looked up by the dependency type's full name, the
        /// same default a typed Result registers.
        /// </summary>
        public TaskNodeBuilder<TDependence1> DependsOn<TDependence1>(string identity = null)
        {
            _nodeData.AddResultParent(identity ?? typeof(TDependence1).FullName);
            return new TaskNodeBuilder<TDependence1>(_nodeData);
        }

        /// <summary>
        /// A string-only DependsOn records a simple parent: this node waits for it but gets no
        /// argument, so the builder's type is unchanged.
        /// </summary>
        public TaskNodeBuilder DependsOn(string identity)
        {
            _nodeData.AddSimpleParent(identity);
            return this;
        }

        /// <summary>
        /// The handler receives the parent's task cast to Task&lt;TDependence1&gt;; the cast throws
        /// InvalidCastException if that parent's task is of another type.
        /// </summary>
        public TaskNodeBuilder<TDependence1> DependsOn<TDependence1>(Func<Task<TDependence1>, Task<TDependence1>> resultHandling)
        {
            // Awaiting inside the lambda boxes the handler's value into object so it fits the
            // untyped argument array.
            Func<Task, Task<object>> handle = async parentTask => await resultHandling((Task<TDependence1>) parentTask);
            _nodeData.AddResultParent(new DependencyIdentity(typeof(TDependence1).FullName, handle));
            return new TaskNodeBuilder<TDependence1>(_nodeData);
        }

        /// <summary>
        /// Adds several result parents at once, each passed as a Type to AddResultParents; these
        /// overloads accept no explicit identities or handlers.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4> DependsOn<TDependence1, TDependence2, TDependence3, TDependence4>()
        {
            _nodeData.AddResultParents(typeof(TDependence1), typeof(TDependence2), typeof(TDependence3), typeof(TDependence4));
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4>(_nodeData);
        }

        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3> DependsOn<TDependence1, TDependence2, TDependence3>()
        {
            _nodeData.AddResultParents(typeof(TDependence1), typeof(TDependence2), typeof(TDependence3));
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3>(_nodeData);
        }

        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5> DependsOn<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5>()
        {
            _nodeData.AddResultParents(typeof(TDependence1), typeof(TDependence2), typeof(TDependence3), typeof(TDependence4), typeof(TDependence5));
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5>(_nodeData);
        }

        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6> DependsOn<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6>()
        {
            _nodeData.AddResultParents(typeof(TDependence1), typeof(TDependence2), typeof(TDependence3), typeof(TDependence4), typeof(TDependence5), typeof(TDependence6));
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6>(_nodeData);
        }

        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6, TDependence7> DependsOn<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6, TDependence7>()
        {
            _nodeData.AddResultParents(typeof(TDependence1), typeof(TDependence2), typeof(TDependence3), typeof(TDependence4), typeof(TDependence5), typeof(TDependence6), typeof(TDependence7));
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3, TDependence4, TDependence5, TDependence6, TDependence7>(_nodeData);
        }

        /// <summary>
        /// The delegate ignores the argument array, but dependencies still finish first because
        /// GetArguments runs before the factory.
        /// </summary>
        public void Result<TResult>(Func<Task<TResult>> resultTask)
        {
            // The type name is used only when no identity was set, so an earlier Identity call
            // wins. Example: a Result returning Task<string> registers as "System.String".
            if (_nodeData.Identity == null)
                _nodeData.Identity = typeof(TResult).FullName;
            AddResult(new TaskNode<TResult>(objects => resultTask(), _nodeData));
        }

        public void Result<TResult>(Func<TResult> result)
        {
            if (_nodeData.Identity == null) 
                _nodeData.Identity = typeof(TResult).FullName;
            AddResult(new TaskNode<TResult>(objects => result(), _nodeData));
        }

        /// <summary>
        /// Untyped results leave the identity as it is, so without an Identity call it stays null.
        /// </summary>
        public void Result(Func<Task> task)
        {
            AddResult(new TaskNode(objects => task(), _nodeData));
        }

        public void Result(Action action)
        {
            AddResult(new TaskNode(objects =>
            {
                action();
            }, _nodeData));
        }

        private void AddResult(TaskNode node)
        {
            _nodeData.GraphBuilder.Add(node);
        }
    }

    /// <summary>
    /// Builder after one result parent; its Result delegates receive that parent's value as
    /// objects[0], cast to TDependence1.
    /// </summary>
    public struct TaskNodeBuilder<TDependence1>
    {
        private readonly TaskNodeData _nodeData;

        public TaskNodeBuilder(TaskNodeData nodeData) : this()
        {
            _nodeData = nodeData;
        }

        public TaskNodeBuilder<TDependence1> Identity(string identity)
        {
            _nodeData.Identity = identity;
            return this;
        }
        
        /// <summary>
        /// A second typed dependency is appended after the first, so its value arrives as
        /// objects[1].
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2> DependsOn<TDependence2>(string identity = null)
        {
            _nodeData.AddResultParent(identity ?? typeof(TDependence2).FullName);
            return new TaskNodeBuilder<TDependence1, TDependence2>(_nodeData);
        }
        
        /// <summary>
        /// A simple parent adds no argument, so the positions of typed values do not shift.
        /// </summary>
        public TaskNodeBuilder<TDependence1> DependsOn(string identity)
        {
            _nodeData.AddSimpleParent(identity);
            return this;
        }
        
        /// <summary>
        /// As in the non-generic builder, the handler's value replaces the parent's Result as the
        /// second argument.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2> DependsOn<TDependence2>(Func<Task<TDependence2>, Task<TDependence2>> resultHandling)
        {
            Func<Task, Task<object>> handle = async parentTask => await resultHandling((Task<TDependence2>) parentTask);
            _nodeData.AddResultParent(new DependencyIdentity(typeof(TDependence2).FullName, handle));
            return new TaskNodeBuilder<TDependence1, TDependence2>(_nodeData);
        }

        public void Result<TResult>(Func<TDependence1, Task<TResult>> resultTask)
        {
            if (_nodeData.Identity == null) 
                _nodeData.Identity = typeof(TResult).FullName;
            // The cast throws InvalidCastException at run time if the value is not a TDependence1,
            // for example when a custom identity names a node of another type.
            AddResult(new TaskNode<TResult>(objects => resultTask((TDependence1) objects[0]), _nodeData));
        }

        public void Result<TResult>(Func<TDependence1, TResult> result)
        {
            if (_nodeData.Identity == null) 
                _nodeData.Identity = typeof(TResult).FullName;
            AddResult(new TaskNode<TResult>(objects => result((TDependence1) objects[0]), _nodeData));
        }

        public void Result(Func<TDependence1, Task> task)
        {
            // The delegate's task is returned, so this node completes when that task does.
            AddResult(new TaskNode(objects => task((TDependence1) objects[0]), _nodeData));
        }

        public void Result(Action<TDependence1> action)
        {
            // The braces make the lambda a statement body, matching the Action<object[]>
            // constructor instead of the task factory one.
            AddResult(new TaskNode(objects => { action((TDependence1) objects[0]); }, _nodeData));
        }

        private void AddResult(TaskNode node)
        {
            _nodeData.GraphBuilder.Add(node);
        }
    }

    /// <summary>
    /// Builder after two result parents; values arrive as objects[0] and objects[1] in DependsOn
    /// order.
    /// </summary>
    public struct TaskNodeBuilder<TDependence1, TDependence2>
    {
        private readonly TaskNodeData _nodeData;

        public TaskNodeBuilder(TaskNodeData nodeData) : this()
        {
            _nodeData = nodeData;
        }
        
        public TaskNodeBuilder<TDependence1, TDependence2> Identity(string identity)
        {
            _nodeData.Identity = identity;
            return this;
        }

        /// <summary>
        /// A third typed dependency would arrive as objects[2] in the next builder's delegates.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3> DependsOn<TDependence3>(string identity = null)
        {
            _nodeData.AddResultParent(identity ?? typeof(TDependence3).FullName);
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3>(_nodeData);
        }

        public TaskNodeBuilder<TDependence1, TDependence2> DependsOn(string identity)
        {
            _nodeData.AddSimpleParent(identity);
            return this;
        }
        
        /// <summary>
        /// The handler's task cast needs the parent to produce a Task&lt;TDependence3&gt;.
        /// </summary>
        public TaskNodeBuilder<TDependence1, TDependence2, TDependence3> DependsOn<TDependence3>(Func<Task<TDependence3>, Task<TDependence3>> resultHandling)
        {
            Func<Task, Task<object>> handle = async parentTask => await resultHandling((Task<TDependence3>) parentTask);
            _nodeData.AddResultParent(new DependencyIdentity(typeof(TDependence3).FullName, handle));
            return new TaskNodeBuilder<TDependence1, TDependence2, TDependence3>(_nodeData);
        }

        public void Result<TResult>(Func<TDependence1, TDependence2, Task<TResult>> resultTask)
        {
            if (_nodeData.Identity == null) 
                _nodeData.Identity = typeof(TResult).FullName;
            // Example: after DependsOn<int>() and DependsOn<string>(), objects holds the int
            // parent's value at index 0 and the string parent's at index 1.
            AddResult(new TaskNode<TResult>(objects => resultTask((TDependence1) objects[0], (TDependence2) objects[1]), _nodeData));
        }

        public void Result<TResult>(Func<TDependence1, TDependence2, TResult> result)
        {
            if (_nodeData.Identity == null) 
                _nodeData.Identity = typeof(TResult).FullName;
            AddResult(new TaskNode<TResult>(objects => result((TDependence1) objects[0], (TDependence2) objects[1]), _nodeData));
        }

        public void Result(Func<TDependence1, TDependence2, Task> task)
        {
            AddResult(new TaskNode(objects => task((TDependence1) objects[0], (TDependence2) objects[1]), _nodeData));
        }

        /// <summary>
        /// Untyped action with two arguments; it keeps whatever identity was set.
        /// </summary>
        public void Result(Action<TDependence1, TDependence2> action)
        {
            AddResult(new TaskNode(objects => { action((TDependence1) objects[0], (TDependence2) objects[1]); }, _nodeData));
        }

        private void AddResult(TaskNode node)
        {
            _nodeData.GraphBuilder.Add(node);
        }
    }
}
