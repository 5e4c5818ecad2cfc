/// <summary>
/// An action run later with the results handed to it; the action calls Finish on its CallbackResult when done.
/// </summary>
public class DeferredAction
{
    public delegate void ActionHandler(ActionResult[] previousResults, CallbackResult result);

    public class ActionResult
    {
        public object Value;

        public ActionResult(object value)
        {
            Value = value;
        }
    }

    public class CallbackResult
    {
        public bool IsFinished { get; private set; }

        public void Finish()
        {
            IsFinished = true;
        }
    }

    public class Action
    {
        private ActionHandler _handler;

        public Action(ActionHandler handler)
        {
            _handler = handler;
        }

        /// <summary>
        /// Runs the action with args as the value of its first previous result.
        /// </summary>
        public void Execute(object[] args)
        {
            _handler(new ActionResult[] { new ActionResult(args) }, new CallbackResult());
        }
    }
}
