/*
 * Wraps an ErrorModel under Error, which carries a message, code, details, any Data object and
 * validation errors kept as one string.
 */
using System;

namespace LaunchPad.Model
{
    public class UserJoinErrorModel
    {
        public ErrorModel Error { get; set; }
    }

    public class ErrorModel
    {
        public string Message { get; set; }
        public string Code { get; set; }
        public string Details { get; set; }

        public Object Data { get; set; }

        public string validationErrors { get; set; }
    }


}
