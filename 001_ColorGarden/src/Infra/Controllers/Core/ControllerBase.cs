/*
 * Base for a tree of controllers with start and stop lifecycles. A parent creates children through
 * CreateAndStart, which links each child into the parent's list. Stop stops children first,
 * cancels StopToken and detaches the controller from its parent. Events travel up the ancestor
 * chain or down through descendants until some HandleEvent returns true.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using XLog;

namespace Infra.Controllers.Core
{
    public abstract class ControllerBase
    {
        private readonly ControllerFactory _controllerFactory;
        private readonly List<ControllerBase> _children = new List<ControllerBase>();
        private readonly CancellationTokenSource _stopTokenSource = new CancellationTokenSource();
        private ControllerBase _parent;
        private bool _isRunning;

        protected ControllerBase(ControllerFactory controllerFactory)
        {
            _controllerFactory = controllerFactory;
            // The logger is named after the runtime subclass, not ControllerBase.
            Logger = LogManager.Default.GetLogger(GetType().Name);
        }

        protected Logger Logger { get; }

        protected CancellationToken StopToken => _stopTokenSource.Token;

        protected bool IsRunning => _isRunning;

        public void Start()
        {
            _isRunning = true;
            AddEventHandlers();
            OnStart();
        }

        public void Stop()
        {
            // Checked and cleared before anything else, so repeated Stop calls return at once.
            if (!_isRunning)
                return;

            _isRunning = false;
            _stopTokenSource.Cancel();
            // Iterates a copy because each child's Stop removes that child from this list.
            foreach (var child in _children.ToArray())
            {
                child.Stop();
            }

            RemoveEventHandlers();
            OnStop();
            // Detaching happens before OnStopped, so a controller is already out of its parent's
            // list when ControllerWithResultBase raises Finished.
            _parent?._children.Remove(this);
            OnStopped();
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        internal virtual void OnStopped()
        {
        }

        protected virtual void SetArg(object arg)
        {
        }

        protected virtual void AddEventHandlers()
        {
        }

        protected virtual void RemoveEventHandlers()
        {
        }

        protected virtual bool HandleEvent(object e)
        {
            return false;
        }

        protected void DispatchBubblingEvent(object e)
        {
            // Asks each ancestor, nearest first; the first one that returns true ends the walk.
            for (var controller = _parent; controller != null; controller = controller._parent)
            {
                if (controller.HandleEvent(e))
                    return;
            }
        }

        protected void DispatchDivingEvent(object e)
        {
            Dive(e);
        }

        /// <summary>
        /// Goes depth-first: each child handles the event, then its own subtree, before the next
        /// sibling. The first true stops everything.
        /// </summary>
        private bool Dive(object e)
        {
            foreach (var child in _children.ToArray())
            {
                if (child.HandleEvent(e) || child.Dive(e))
                    return true;
            }

            return false;
        }

        protected T CreateAndStart<T>(object arg = null) where T : ControllerBase
        {
            return CreateAndStart<T>(arg, null);
        }

        internal T CreateAndStart<T>(object arg, Action<T> beforeStart) where T : ControllerBase
        {
            var controller = _controllerFactory.Create<T>();
            // Linking parent and list before Start lets the child bubble events during its own
            // OnStart and be stopped along with its parent.
            controller._parent = this;
            _children.Add(controller);
            controller.SetArg(arg);
            // beforeStart runs after SetArg and before Start; ControllerExtensions uses this hook
            // to subscribe to Finished in time.
            beforeStart?.Invoke(controller);
            controller.Start();
            return controller;
        }

        protected void RemoveController(ControllerBase controller)
        {
            controller.Stop();
        }
    }
}
