/*
 * Turns callback-style events, delegates and cancellation tokens into Tasks, and supplies
 * ready-made completed, faulted and cancelled tasks. The event adapters share one pattern: a
 * TaskCompletionSource is created, a handler that refers to itself is subscribed, and a
 * cancellation registration is attached afterwards. Whichever of handler or cancellation wins the
 * Try* call on the source decides the outcome, and the loser leaves the task alone. The Run
 * overloads schedule on the settable DefaultScheduler, while RunLong always uses
 * TaskScheduler.Default with long-running hints.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Core.Utils.TasksGraph;
using XLog;

namespace Core.Utils
{
    public static class TaskUtils
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("TaskUtils");

        /// <summary>
        /// Shared completed task whose result is null; typing it as Task&lt;object&gt; lets it
        /// stand in wherever a result-bearing task is expected.
        /// </summary>
        public static readonly Task<object> CompletedTask = Task.FromResult(null as object);

        /// <summary>
        /// Builds an already-faulted task through a TaskCompletionSource, so awaiting it rethrows
        /// the given exception.
        /// </summary>
        public static Task FromException(Exception exception)
        {
            var source = new TaskCompletionSource<object>();
            source.SetException(exception);
            
            return source.Task;
        }

        /// <summary>
        /// Returns a token source that is cancelled once the given task finishes in any state; the
        /// caller receives the source and is responsible for disposing it.
        /// </summary>
        public static CancellationTokenSource CancelOnTaskCompletedSource(Task task)
        {
            var cancellationTokenSource = new CancellationTokenSource();

            WrapTaskWithCancellation(task, cancellationTokenSource);

            return cancellationTokenSource;
        }

        /// <summary>
        /// Runs detached: the caller gets no task back, so control returns to
        /// CancelOnTaskCompletedSource at the first await that does not complete at once.
        /// </summary>
        private static async void WrapTaskWithCancellation(Task task, CancellationTokenSource cancellationTokenSource)
        {
            // WhenAny over a single task completes when that task completes, whether it succeeded,
            // faulted or was cancelled, and does not throw its exception, so Cancel runs in each
            // of those cases.
            await Task.WhenAny(task);
            cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Completes the returned task the first time the event fires, and the handler then
        /// unsubscribes itself so later firings are ignored. Cancelling the token cancels the task
        /// and unsubscribes, but only if the event has not completed it first.
        /// </summary>
        public static Task FromEvent(Action<Action> subscribe, Action<Action> unSubscribe, CancellationToken cancellationToken = default)
        {
            var taskSource = new TaskCompletionSource<object>();
            // Placeholder value; the lambda captures the variable itself, so it disposes the real
            // registration assigned further down.
            var registration = new CancellationTokenRegistration();
            
            // Declared before assignment so the lambda can pass itself to unSubscribe.
            Action callback = null;
            callback = () =>
            {
                registration.Dispose();
                unSubscribe(callback);
                taskSource.TrySetResult(null);
            };
            
            // Subscription comes before the cancellation registration; if the token is already
            // cancelled, Register runs its callback at once, cancelling the task and removing the
            // handler just added.
            subscribe(callback);

            registration = cancellationToken.Register(() =>
            {
                // TrySetCanceled returns false when the event already completed the task; the
                // handler has then unsubscribed itself, so it is not removed a second time.
                if (taskSource.TrySetCanceled())
                {
                    unSubscribe(callback);
                }
            });

            return taskSource.Task;
        }

        /// <summary>
        /// Same pattern as the non-generic FromEvent, except that the value passed to the handler
        /// becomes the task's result.
        /// </summary>
        public static Task<T> FromEvent<T>(Action<Action<T>> subscribe, Action<Action<T>> unSubscribe, CancellationToken cancellationToken = default)
        {
            var taskSource = new TaskCompletionSource<T>();

            var registration = new CancellationTokenRegistration();
            Action<T> onResult = null;
            
            onResult = (result) =>
            {
                registration.Dispose();
                unSubscribe(onResult);
                taskSource.TrySetResult(result);
            };

            subscribe(onResult);

            registration = cancellationToken.Register(() =>
            {
                if (taskSource.TrySetCanceled())
                {
                    unSubscribe(onResult);
                }
            });

            return taskSource.Task;
        }
        
        /// <summary>
        /// Unlike FromEvent&lt;T&gt;, cancellation does not cancel the task: it completes with an
        /// OperationResult from the parameterless constructor, while a fired event completes it
        /// with an OperationResult wrapping the value.
        /// </summary>
        public static Task<OperationResult<T>> OperationResultFromEvent<T>(Action<Action<T>> subscribe, Action<Action<T>> unSubscribe, CancellationToken cancellationToken = default)
        {
            var taskSource = new TaskCompletionSource<OperationResult<T>>();

            var registration = new CancellationTokenRegistration();
            
            Action<T> onResult = null;
            onResult = (result) =>
            {
                registration.Dispose();
                unSubscribe(onResult);
                taskSource.TrySetResult(new OperationResult<T>(result));
            };

            subscribe(onResult);

            registration = cancellationToken.Register(() =>
            {
                // TrySetResult fails when the event won the race, so unsubscribing happens only
                // when cancellation actually set the result.
                if (taskSource.TrySetResult(new OperationResult<T>()))
                {
                    unSubscribe(onResult);
                }
            });

            return taskSource.Task;
        }
        
        /// <summary>
        /// For events whose handler already receives an OperationResult&lt;T&gt;; it is passed
        /// through unchanged, and cancellation cancels the task instead of producing a result.
        /// </summary>
        public static Task<OperationResult<T>> FromEvent<T>(Action<Action<OperationResult<T>>> subscribe, Action<Action<OperationResult<T>>> unSubscribe, CancellationToken cancellationToken = default)
        {
            var taskSource = new TaskCompletionSource<OperationResult<T>>();

            var registration = new CancellationTokenRegistration();
            
            Action<OperationResult<T>> onResult = null;
            onResult = (result) =>
            {
                registration.Dispose();
                unSubscribe(onResult);
                taskSource.TrySetResult(result);
            };

            subscribe(onResult);

            registration = cancellationToken.Register(() =>
            {
                if (taskSource.TrySetCanceled())
                {
                    unSubscribe(onResult);
                }
            });

            return taskSource.Task;
        }

        /// <summary>
        /// Non-generic counterpart of OperationResultFromEvent&lt;T&gt;: the event yields
        /// OperationResult.Completed and cancellation yields OperationResult.Cancelled, so
        /// cancellation is reported as a result, not as a cancelled task.
        /// </summary>
        public static Task<IOperationResult> OperationResultFromEvent(Action<Action> subscribe, Action<Action> unSubscribe, CancellationToken cancellationToken = default)
        {
            var taskSource = new TaskCompletionSource<IOperationResult>();

            var registration = new CancellationTokenRegistration();
            Action onResult = null;
            onResult = () =>
            {
                registration.Dispose();
                unSubscribe(onResult);
                taskSource.TrySetResult(OperationResult.Completed);
            };

            subscribe(onResult);

            registration = cancellationToken.Register(() =>
            {
                if (taskSource.TrySetResult(OperationResult.Cancelled))
                {
                    unSubscribe(onResult);
                }
            });

            return taskSource.Task;
        }

        /// <summary>
        /// Hands action a completion callback; invoking it completes the task and drops the
        /// registration. The registration is made before action runs, so an already-cancelled token
        /// cancels the task first, and action is still called.
        /// </summary>
        public static Task FromCallback(Action<Action> action, CancellationToken cancellationToken = default)
        {
            var taskSource = new TaskCompletionSource<object>();
            var registration = cancellationToken.Register(() =>
            {
                taskSource.TrySetCanceled();
            });

            action(() =>
            {
                // TrySetResult does nothing if the token already cancelled the task, so invoking
                // the callback late or more than once leaves the outcome unchanged.
                taskSource.TrySetResult(null);
                registration.Dispose();
            });

            return taskSource.Task;
        }

        /// <summary>
        /// Returns a new task that is already cancelled; awaiting it throws TaskCanceledException.
        /// </summary>
        public static Task<T> CancelledTask<T>()
        {
            var source = new TaskCompletionSource<T>();
            source.SetCanceled();

            return source.Task;
        }

        public static Task CancelledTask()
        {
            // A cancelled Task<object> is also a cancelled Task, so the generic version is reused.
            return CancelledTask<object>();
        }
        
        /// <summary>
        /// The Func&lt;Task&gt; overloads use Unwrap so the returned task follows the inner
        /// asynchronous work, not the outer task that merely starts it. closeToken only prevents a
        /// start that has not happened yet; once the delegate runs, cancellation is up to the
        /// delegate.
        /// </summary>
        public static Task<T> Run<T>(Func<Task<T>> func, CancellationToken closeToken = default) => System.Threading.Tasks.TaskExtensions.Unwrap(Task.Factory.StartNew(func, closeToken, TaskCreationOptions.None, DefaultScheduler));
        public static Task Run(Func<Task> func, CancellationToken closeToken = default) => Task.Factory.StartNew(func, closeToken, TaskCreationOptions.None, DefaultScheduler).Unwrap();
        public static Task Run(Action action, CancellationToken closeToken = default) => Task.Factory.StartNew(action, closeToken, TaskCreationOptions.None, DefaultScheduler);
        public static Task<T> Run<T>(Func<T> action, CancellationToken closeToken = default) => Task.Factory.StartNew(action, closeToken, TaskCreationOptions.None, DefaultScheduler);

        /// <summary>
        /// Hints LongRunning, which on the default scheduler gives the work its own thread, and
        /// DenyChildAttach so tasks started inside cannot attach as children; it targets
        /// TaskScheduler.Default whatever DefaultScheduler holds.
        /// </summary>
        public static Task RunLong(Action action, CancellationToken closeToken = default)
        {
            return Task.Factory.StartNew(action, closeToken, TaskCreationOptions.LongRunning | TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
        }

        public static Task<T> RunLong<T>(Func<T> action, CancellationToken closeToken = default)
        {
            return Task.Factory.StartNew(action, closeToken, TaskCreationOptions.LongRunning | TaskCreationOptions.DenyChildAttach, TaskScheduler.Default);
        }

        /// <summary>
        /// Applies DontReturnIfCancelled to the shared completed task with the given token.
        /// </summary>
        public static Task InterruptIfCanceled(CancellationToken cancellationToken)
        {
            return CompletedTask.DontReturnIfCancelled(cancellationToken);
        }
        
        /// <summary>
        /// Waits until the token is cancelled, then waits for taskToDiscard if one is given, and
        /// finally throws OperationCanceledException. With a token that can never be cancelled,
        /// such as CancellationToken.None, the wait never ends.
        /// </summary>
        public static async Task FromCancellationToken(CancellationToken cancellationToken, Task taskToDiscard = default)
        {
            var taskCompletionSource = new TaskCompletionSource<object>();

            // If the token is already cancelled, Register invokes the callback at once and the
            // await below completes immediately.
            using (cancellationToken.Register(() => taskCompletionSource.SetResult(null)))
            {
                await taskCompletionSource.Task; //awaiting for cancellation request
            }

            if (taskToDiscard != null)
            {
                // A fault or cancellation of taskToDiscard propagates from this await before the
                // token's own cancellation is thrown.
                await taskToDiscard;
                if (taskToDiscard.IsFaulted)
                    throw taskToDiscard.Exception;
            }
            // Reached only after the token was cancelled, so this throws
            // OperationCanceledException carrying that token.
            cancellationToken.ThrowIfCancellationRequested();
        }

        /// <summary>
        /// Public mutable field read by each Run overload at call time; reassigning it redirects
        /// later Run calls but not RunLong.
        /// </summary>
        public static TaskScheduler DefaultScheduler = TaskScheduler.Default;
    }
}
