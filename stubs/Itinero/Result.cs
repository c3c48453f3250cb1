// Stand-in for Itinero.Result<T> (Itinero routing library): a value, or an error message whose
// exception is thrown when the value is read.
using System;

namespace Itinero
{
    public class Result<T>
    {
        private readonly T _value;
        private readonly Func<string, Exception> _createException;

        public Result(T value)
        {
            _value = value;
        }

        public Result(string errorMessage, Func<string, Exception> createException)
        {
            ErrorMessage = errorMessage;
            IsError = true;
            _createException = createException;
        }

        public bool IsError { get; }
        public string ErrorMessage { get; }

        public T Value
        {
            get
            {
                if (IsError)
                    throw _createException(ErrorMessage);
                return _value;
            }
        }
    }
}
