/*
 * Lets a component add its registrations to a TasksGraphBuilder through a single Register call.
 */
namespace Core.Utils.TasksGraph
{
	public interface IGraphBuilderExtender
	{
		void Register(TasksGraphBuilder graphBuilder);
	}
}
