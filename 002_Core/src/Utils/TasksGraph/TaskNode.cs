/*
 * Runs one node of a dependency graph of tasks, lazily and at most once. The first read of Task
 * waits for every simple parent to finish and every result parent to yield a value, then passes
 * those values, in declaration order, to the node's delegate. BuildDependencies binds parents from
 * the identity strings in the node data, and a logger must be added before the node runs, since
 * each run writes start and completion lines to it. TaskNode<TResult> works the same way but keeps
 * a typed value that dependants read through Result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using XLog;

namespace Core.Utils.TasksGraph
{
    public class TaskNode
    {
        /// <summary>
        /// Each public constructor sets one of these two; GetTask uses the factory when it is set
        /// and the action otherwise.
        /// </summary>
        private readonly Func<object[], Task> _taskFactory;
        private readonly Action<object[]> _action;

        /// <summary>
        /// Cached task, created on the first read of Task under the lock on this node.
        /// </summary>
        private Task _task;
        
        /// <summary>
        /// Stays the uncancellable default token until AddCancellationToken sets one.
        /// </summary>
        protected CancellationToken CancellationToken;
        protected Logger Log;

        public TaskNode(Func<object[], Task> taskFactory, TaskNodeData nodeData) : this(nodeData)
        {
            _taskFactory = taskFactory;
        }

        public TaskNode(Action<object[]> action, TaskNodeData nodeData) : this(nodeData)
        {
            _action = action;
        }

        protected TaskNode(TaskNodeData nodeData)
        {
            NodeData = nodeData;
        }

        public void AddLogger(Logger log)
        {
            Log = log;
        }

        public TaskNodeData NodeData { get; private set; }

        /// <summary>
        /// Parents whose values become the delegate's arguments, in array order; null means there
        /// are none.
        /// </summary>
        public NodeDependency[] ResultParents { get; set; }
        /// <summary>
        /// Parents that only have to finish first; their results are ignored.
        /// </summary>
        public TaskNode[] SimpleParents { get; set; }
        
        public void AddCancellationToken(CancellationToken cancellationToken) => CancellationToken = cancellationToken;
        
        public virtual Task Task
        {
            get
            {
                // Checked before the cached task is returned, so every read after cancellation
                // throws instead of returning the existing task.
                CancellationToken.ThrowIfCancellationRequested();
                // The lock makes concurrent first reads share one task, so the delegate runs at
                // most once however many dependants await this node.
                lock (this) return _task ?? (_task = GetTask());
            }
        }

        /// <summary>
        /// Untyped nodes have no value, so an untyped node used as a result parent contributes
        /// null.
        /// </summary>
        public virtual object Result { get => null; }

        /// <summary>
        /// All simple parents are awaited before any result parent is read, so the two groups run
        /// one after the other. Reading a parent's Task starts that parent if nothing has started
        /// it yet.
        /// </summary>
        protected async Task<object[]> GetArguments()
        {
            object[] arguments = null;

            if (SimpleParents != null)
            {
                // If any parent faults or is cancelled, WhenAll surfaces that and this node's
                // delegate never runs.
                await Task.WhenAll(SimpleParents.Select(async p =>
                {
                    await p.Task;
                    CancellationToken.ThrowIfCancellationRequested();
                }).ToArray());
            }

            if (ResultParents != null)
            {
                // WhenAll keeps input order, so arguments[i] matches ResultParents[i] and
                // therefore the i-th typed DependsOn.
                arguments = await Task.WhenAll(ResultParents.Select(async dependency =>
                {
                    object result;
                    
                    if (dependency.HandleResult != null)
                    {
                        // The handler receives the parent's task unawaited, and its awaited value
                        // becomes the argument in place of the parent's Result.
                        result = await dependency.HandleResult(dependency.Node.Task);
                    }
                    else
                    {
                        await dependency.Node.Task;
                        // Read only after the await, because for a typed node Result reads
                        // ResultTask.Result, which would block on an unfinished task.
                        result = dependency.Node.Result;
                    }

                    CancellationToken.ThrowIfCancellationRequested();
                    return result;
                }).ToArray());
            }

            return arguments;
        }

        private async Task GetTask()
        {
            var args = await GetArguments();
            // Timing starts after the arguments are ready, so the logged time covers only this
            // node's own work.
            Log.Info($"Starting task '{NodeData.Name}'...");
            var sw = Stopwatch.StartNew();
            
            if (_taskFactory != null)
                await _taskFactory(args);
            else _action(args);
            
            Log.Info($"Task '{NodeData.Name}' completed in '{sw.ElapsedMilliseconds}'ms.");
        }

        /// <summary>
        /// Has to run before Task is first read; an identity missing from parentNodes throws
        /// KeyNotFoundException here.
        /// </summary>
        public void BuildDependencies(IReadOnlyDictionary<string, TaskNode> parentNodes)
        {
            ResultParents = FillDependencies(NodeData.ResultParents, parentNodes);
            SimpleParents = FillDependencies(NodeData.SimpleParents, parentNodes);
        }

        /// <summary>
        /// Maps each identity to its node in order; null input gives null, and a repeated identity
        /// gives the same node twice.
        /// </summary>
        private static TaskNode[] FillDependencies(IList<string> dependencyIdentities, IReadOnlyDictionary<string, TaskNode> parents)
        {
            TaskNode[] result = null;

            if (dependencyIdentities != null)
            {
                result = new TaskNode[dependencyIdentities.Count];
                for (var i = 0; i < dependencyIdentities.Count; i++)
                    result[i] = parents[dependencyIdentities[i]];
            }

            return result;
        }
        
        private static NodeDependency[] FillDependencies(IList<DependencyIdentity> dependencyIdentities, IReadOnlyDictionary<string, TaskNode> parents)
        {
            NodeDependency[] result = null;

            if (dependencyIdentities != null)
            {
                result = new NodeDependency[dependencyIdentities.Count];
                for (var i = 0; i < dependencyIdentities.Count; i++)
                {
                    var dependencyIdentity = dependencyIdentities[i];
                    result[i] = new NodeDependency(parents[dependencyIdentity.Identity], dependencyIdentity.HandleResult);
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Typed node whose value is exposed both as Task&lt;TResult&gt; and, boxed, through Result for
    /// dependants' arguments.
    /// </summary>
    public class TaskNode<TResult> : TaskNode
    {
        private readonly Func<object[], Task<TResult>> _taskFactory;

        /// <summary>
        /// Kept apart from the base class's cache; the overridden Task property returns this one
        /// through ResultTask.
        /// </summary>
        private Task<TResult> _task;

        public TaskNode(Func<object[], Task<TResult>> result, TaskNodeData nodeData) : base(nodeData)
        {
            _taskFactory = result;
        }

        /// <summary>
        /// Wraps a synchronous function in Task.FromResult; the function still runs inside
        /// GetResult after the parents finish, not at construction.
        /// </summary>
        public TaskNode(Func<object[], TResult> result, TaskNodeData nodeData) : this((objects =>
            Task.FromResult(result(objects))), nodeData)
        {
        }

        public override Task Task => ResultTask;
            
        private async Task<TResult> GetResult()
        {
            var args = await GetArguments();
            Log.Info($"Starting task '{NodeData.Name}'...");
            var sw = Stopwatch.StartNew();

            var result = await _taskFactory(args);
            
            Log.Info($"Task '{NodeData.Name}' completed in '{sw.ElapsedMilliseconds}'ms.");

            return result;
        }

        public Task<TResult> ResultTask
        {
            get 
            {
                CancellationToken.ThrowIfCancellationRequested();
                lock (this) return _task ?? (_task = GetResult());
            }
        }

        /// <summary>
        /// Blocks until ResultTask completes and rethrows a failure wrapped in AggregateException;
        /// GetArguments reads it only after awaiting the task.
        /// </summary>
        public override object Result => ResultTask.Result;
    }
}
