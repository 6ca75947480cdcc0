/*
 * Holds the mutable record shared by a node's builder, the graph builder and the node itself. It
 * stores the node's name, the identity it is keyed under, and two parent lists: result parents as
 * DependencyIdentity entries and simple parents as plain strings.
 */
using System;
using System.Collections.Generic;

namespace Core.Utils.TasksGraph
{
    public class TaskNodeData
    {
        public TaskNodeData(string name, TasksGraphBuilder graphBuilder)
        {
            Name = name;
            GraphBuilder = graphBuilder;
        }

        /// <summary>
        /// Identity stays null until set; TasksGraphBuilder.Add then falls back to Name.
        /// </summary>
        public string Identity { get; set; }

        public string Name { get; }

        public TasksGraphBuilder GraphBuilder { get; }

        public IList<DependencyIdentity> ResultParents { get; } = new List<DependencyIdentity>();

        public IList<string> SimpleParents { get; } = new List<string>();

        public void AddResultParent(string identity) => ResultParents.Add(new DependencyIdentity(identity));

        public void AddResultParent(DependencyIdentity identity) => ResultParents.Add(identity);

        public void AddSimpleParent(string identity) => SimpleParents.Add(identity);

        /// <summary>
        /// Uses each type's FullName, the same identity the Result overloads give a node that sets
        /// none, so passing a parent's result type points at that parent.
        /// </summary>
        public void AddResultParents(params Type[] types)
        {
            foreach (var type in types)
            {
                AddResultParent(type.FullName);
            }
        }
    }
}
