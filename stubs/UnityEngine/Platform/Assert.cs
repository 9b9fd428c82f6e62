// Unity engine stand-in: UnityEngine.Assertions, whose failed checks throw AssertionException (working replacement).
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        private readonly string userMessage;

        public AssertionException(string message, string userMessage) : base(message)
        {
            this.userMessage = userMessage;
        }

        public override string Message => userMessage != null ? base.Message + "\n" + userMessage : base.Message;
    }

    public static partial class Assert
    {
        public static bool raiseExceptions = true;

        private static void Fail(string message, string userMessage)
        {
            if (raiseExceptions)
            {
                throw new AssertionException(message, userMessage);
            }
            Debug.LogError(userMessage != null ? message + "\n" + userMessage : message);
        }

        private static bool IsNullValue(object value)
        {
            return value is Object o ? o == null : value == null;
        }

        public static void IsTrue(bool condition)
        {
            IsTrue(condition, null);
        }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
            {
                Fail("Value was False", message);
            }
        }

        public static void IsFalse(bool condition)
        {
            IsFalse(condition, null);
        }

        public static void IsFalse(bool condition, string message)
        {
            if (condition)
            {
                Fail("Value was True", message);
            }
        }

        public static void IsNull<T>(T value) where T : class
        {
            IsNull(value, null);
        }

        public static void IsNull<T>(T value, string message) where T : class
        {
            if (!IsNullValue(value))
            {
                Fail($"{value} should be null.", message);
            }
        }

        public static void IsNotNull<T>(T value) where T : class
        {
            IsNotNull(value, null);
        }

        public static void IsNotNull<T>(T value, string message) where T : class
        {
            if (IsNullValue(value))
            {
                Fail("Value was Null", message);
            }
        }

        public static void AreEqual<T>(T expected, T actual)
        {
            AreEqual(expected, actual, null);
        }

        public static void AreEqual<T>(T expected, T actual, string message)
        {
            bool equal = expected is Object || actual is Object ? (IsNullValue(expected) && IsNullValue(actual)) || Equals(expected, actual) : EqualityComparer<T>.Default.Equals(expected, actual);
            if (!equal)
            {
                Fail($"Values are not equal.\nExpected: {expected} == {actual}", message);
            }
        }

        public static void AreNotEqual<T>(T expected, T actual)
        {
            AreNotEqual(expected, actual, null);
        }

        public static void AreNotEqual<T>(T expected, T actual, string message)
        {
            if (EqualityComparer<T>.Default.Equals(expected, actual))
            {
                Fail($"Values are equal.\nExpected: {expected} != {actual}", message);
            }
        }

        public static void AreApproximatelyEqual(float expected, float actual)
        {
            AreApproximatelyEqual(expected, actual, 0.00001f, null);
        }

        public static void AreApproximatelyEqual(float expected, float actual, string message)
        {
            AreApproximatelyEqual(expected, actual, 0.00001f, message);
        }

        public static void AreApproximatelyEqual(float expected, float actual, float tolerance)
        {
            AreApproximatelyEqual(expected, actual, tolerance, null);
        }

        public static void AreApproximatelyEqual(float expected, float actual, float tolerance, string message)
        {
            if (Math.Abs(expected - actual) > tolerance)
            {
                Fail($"Values are not close enough.\nExpected: {expected} == {actual}", message);
            }
        }

        public static void AreNotApproximatelyEqual(float expected, float actual)
        {
            if (Math.Abs(expected - actual) <= 0.00001f)
            {
                Fail($"Values are close.\nExpected: {expected} != {actual}", null);
            }
        }
    }
}
