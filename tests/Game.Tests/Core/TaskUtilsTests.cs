/*
 * Tests for TaskUtils helpers that make finished tasks, turn events and callbacks into tasks or
 * OperationResults, and tie tasks to cancellation tokens. The event tests pass add and remove
 * lambdas over a local delegate. A null delegate afterwards therefore shows that the helper
 * unsubscribed once the event fired or the token was cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core;
using Core.Utils;
using Xunit;

namespace CoreTests
{
    public class TaskUtilsTests
    {
        [Fact]
        public async Task MakesFinishedTasksAndTasksFromEventsAndCallbacks()
        {
            Assert.True(TaskUtils.CompletedTask.IsCompletedSuccessfully);
            Assert.True(TaskUtils.CancelledTask().IsCanceled);
            Assert.Equal("boom", TaskUtils.FromException(new InvalidOperationException("boom")).Exception.InnerException.Message);
            Action<int> scored = null;
            var fromEvent = TaskUtils.FromEvent<int>(h => scored += h, h => scored -= h);
            // Raising the event completes the task with its argument, 42, and removes the handler,
            // so scored is null again.
            scored(42);
            Assert.Equal(42, await fromEvent);
            Assert.Null(scored);
            // The callback is called on a thread pool thread, and the await shows that calling it
            // completes the task.
            await TaskUtils.FromCallback(done => ThreadPool.QueueUserWorkItem(_ => done()));
            Assert.Equal(42, await TaskUtils.Run(() => Task.FromResult(42)));
        }

        [Fact]
        public async Task CancellingFromEventCancelsTheTaskAndUnsubscribes()
        {
            Action done = null;
            using var cts = new CancellationTokenSource();
            var task = TaskUtils.FromEvent(h => done += h, h => done -= h, cts.Token);
            // Cancelling before any raise cancels the task and also removes the handler.
            cts.Cancel();
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => task);
            Assert.Null(done);
        }

        [Fact]
        public async Task OperationResultsFromEventsReportCompletionOrCancellation()
        {
            Action<string> named = null;
            var completed = TaskUtils.OperationResultFromEvent<string>(h => named += h, h => named -= h);
            named("Ann");
            var result = await completed;
            Assert.True(result.IsCompleted);
            Assert.Equal("Ann", result.Result);

            using var cts = new CancellationTokenSource();
            // The same delegate is reused; cancelling gives a result marked IsCancelled instead of
            // a thrown exception, and the handler is removed.
            var cancelled = TaskUtils.OperationResultFromEvent<string>(h => named += h, h => named -= h, cts.Token);
            cts.Cancel();
            Assert.True((await cancelled).IsCancelled);
            Assert.Null(named);

            Action done = null;
            var plain = TaskUtils.OperationResultFromEvent(h => done += h, h => done -= h);
            done();
            // An event with no argument gives the shared OperationResult.Completed instance.
            Assert.Same(OperationResult.Completed, await plain);

            Action<OperationResult<int>> passed = null;
            var forwarded = TaskUtils.FromEvent<int>(h => passed += h, h => passed -= h);
            // When the event carries an OperationResult<int>, that result is passed through. A
            // default-constructed one counts as cancelled, so the awaited result reports
            // IsCancelled.
            passed(new OperationResult<int>());
            Assert.True((await forwarded).IsCancelled);
        }

        [Fact]
        public async Task CancellationTokensInterruptAndEndTasks()
        {
            // A token that is never cancelled lets the call finish without throwing.
            await TaskUtils.InterruptIfCanceled(CancellationToken.None);
            using var cts = new CancellationTokenSource();
            // The task from a token stays pending until the token is cancelled, then throws
            // OperationCanceledException.
            var waiting = TaskUtils.FromCancellationToken(cts.Token);
            Assert.False(waiting.IsCompleted);
            cts.Cancel();
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => TaskUtils.InterruptIfCanceled(cts.Token));
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => waiting);

            var source = new TaskCompletionSource<bool>();
            // The source is cancelled once the task finishes, whether it succeeds or fails.
            var onCompleted = TaskUtils.CancelOnTaskCompletedSource(source.Task);
            Assert.False(onCompleted.IsCancellationRequested);
            source.SetResult(true);
            Assert.True(onCompleted.IsCancellationRequested);
            var failing = new TaskCompletionSource<bool>();
            var onFailed = TaskUtils.CancelOnTaskCompletedSource(failing.Task);
            failing.SetException(new InvalidOperationException("boom"));
            Assert.True(onFailed.IsCancellationRequested);

            using var discarding = new CancellationTokenSource();
            var discarded = new TaskCompletionSource<bool>();
            // When a discarded task is given, cancelling the token does not end the returned task;
            // it waits for that task and rethrows its exception.
            var afterDiscard = TaskUtils.FromCancellationToken(discarding.Token, discarded.Task);
            discarding.Cancel();
            Assert.False(afterDiscard.IsCompleted);
            discarded.SetException(new InvalidOperationException("lost"));
            Assert.Equal("lost", (await Assert.ThrowsAsync<InvalidOperationException>(() => afterDiscard)).Message);
        }
    }
}
