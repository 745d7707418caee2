namespace SynchroStudioCore.Common.SupportClasses
{
    // The outcome of an operation that can fail: Success, and the Error message when it did not succeed.
    public class Result
    {
        public bool Success { get; }
        public string Error { get; }

        /// <summary>
        /// The constructor is protected, so outcomes come from Ok and Fail. Fail may carry a null
        /// Error.
        /// </summary>
        protected Result(bool success, string error)
        {
            Success = success;
            Error = error;
        }

        public static Result Ok() => new Result(true, null);

        public static Result<T> Ok<T>(T value) => new Result<T>(value, true, null);

        public static Result Fail(string error = null) => new Result(false, error);

        /// <summary>
        /// A failed typed outcome holds default(T) as its Value.
        /// </summary>
        public static Result<T> Fail<T>(string error) => new Result<T>(default, false, error);
    }

    // The outcome of an operation that returns a Value when it succeeds.
    public class Result<T>
    {
        public T Value { get; }
        public bool Success { get; }
        public string Error { get; }

        public Result(T value, bool success, string error)
        {
            Value = value;
            Success = success;
            Error = error;
        }

        // A failed (or plain) outcome passed on where a value was expected carries no value.
        public static implicit operator Result<T>(Result result) => new Result<T>(default, result.Success, result.Error);

        /// <summary>
        /// Converting back keeps Success and Error and drops Value.
        /// </summary>
        public static implicit operator Result(Result<T> result) => result.Success ? Result.Ok() : Result.Fail(result.Error);
    }
}
