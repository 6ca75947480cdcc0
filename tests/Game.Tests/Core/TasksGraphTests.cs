using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Core.Utils.TasksGraph;
using Xunit;

namespace CoreTests
{
    public class TasksGraphTests
    {
        [Fact]
        public async Task NodesRunInDependencyOrderAndPassTheirResults()
        {
            var order = new List<string>();
            void Ran(string name)
            {
                lock (order) order.Add(name);
            }
            var graph = new TasksGraphBuilder();
            graph.Node("summary").Identity("summary").DependsOn("log").DependsOn<int, string, double>()
                .Result((level, name, score) => { Ran("summary"); return $"{name} {level} {score}"; });
            graph.Node("score").DependsOn<int>().Result(async level => { await Task.Yield(); Ran("score"); return level * 1.5; });
            graph.Node("level").Result(() => { Ran("level"); return 4; });
            graph.Node("name").Result(async () => { await Task.Yield(); Ran("name"); return "garden"; });
            graph.Node("log").Identity("log").Result(() => Ran("log"));
            var nodes = await graph.Run();
            Assert.Equal("garden 4 6", nodes["summary"].Result);
            Assert.Equal("summary", order[4]);
            Assert.True(order.IndexOf("level") < order.IndexOf("score"));
        }

        [Fact]
        public async Task EachNodeRunsOnceAndHandlersAndLongRunningParentsFeedResults()
        {
            var runs = 0;
            var graph = new TasksGraphBuilder();
            graph.Node("base").Result(() => { Interlocked.Increment(ref runs); return 10; });
            graph.Node("handled").DependsOn<int>(async t => await t + 1).Result(x => (long)x);
            graph.Node("both").Identity("both").DependsOn<int>().DependsOn<long>().Result((a, b) => a + b);
            graph.Node("loaded").With("load", () => Task.FromResult(2.5)).Result(x => x.ToString());
            var nodes = await graph.Run();
            Assert.Equal(1, runs);
            Assert.Equal(21L, nodes["both"].Result);
            Assert.Equal("2.5", nodes[typeof(string).FullName].Result);
        }

        [Fact]
        public async Task AFailedParentFailsTheGraphAndACancelledRunStartsNothing()
        {
            var childRan = false;
            var failing = new TasksGraphBuilder();
            failing.Node("parent").Result(Fail);
            failing.Node("child").DependsOn<int>().Result(x => childRan = true);
            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => failing.Run());
            Assert.Equal("parent failed", error.Message);
            Assert.False(childRan);

            var cancelled = new TasksGraphBuilder();
            var ran = false;
            cancelled.Node("never").Result(() => ran = true);
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => cancelled.Run(new CancellationToken(true)));
            Assert.False(ran);
        }

        private static int Fail() => throw new InvalidOperationException("parent failed");
    }
}
