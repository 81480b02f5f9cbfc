// Plain stand-in for the applet framework (results, conversions, local strings, user), which cannot be had.
using System;
using System.Collections.Generic;
using System.Resources;
using Welririx.Utility;

namespace Welririx.Core
{
    public enum ResultSeverity { Success, Error }

    /// <summary>
    /// Outcome of an operation; adding two keeps success only while both are.
    /// </summary>
    public class Result
    {
        public Result(object source, long code, ResultSeverity severity, string description, Exception ex = null)
        {
            IsSuccess = severity != ResultSeverity.Error;
            Description = ex == null ? description : description + " " + ex.Message;
        }

        public static Result Success => new Result(null, 0, ResultSeverity.Success, "");
        public bool IsSuccess { get; }
        public string Description { get; }

        public static Result operator +(Result a, Result b) =>
            new Result(a, 0, a.IsSuccess && b.IsSuccess ? ResultSeverity.Success : ResultSeverity.Error, (a.Description + " " + b.Description).Trim());
    }

    public static class Converter
    {
        public static int CastToInt(object value) => int.TryParse(CastToString(value), out int n) ? n : 0;
        public static string CastToString(object value) => Convert.ToString(value) ?? NullDefault.StringDefault;
    }

    public static class NullDefault
    {
        public const string StringDefault = "";
    }

    public static class ServerApplication
    {
        public static LocalStrings Strings { get; } = new LocalStrings();
    }
}

namespace Welririx.Core.Business
{
    /// <summary>
    /// Components of an applet by ID; an ID added again replaces the old one.
    /// </summary>
    public class CompList
    {
        private readonly Dictionary<string, object> m_Components = new Dictionary<string, object>();
        public void Add(object component, string id) => m_Components[id] = component;
        public object GetByID(string id) => m_Components.TryGetValue(id, out object c) ? c : null;
    }
}

namespace Welririx.User
{
    /// <summary>
    /// The signed-in user; this stand-in has no sign-in.
    /// </summary>
    public class UserInfo { }
}

namespace Welririx.Utility
{
    using Welririx.Core;

    /// <summary>
    /// Reads an applet's strings from the .resx beside its class.
    /// </summary>
    public class LocalStrings
    {
        public string LoadLocalString(string id, object applet) => new ResourceManager(applet.GetType()).GetString(id);

        public Result LoadLocalString(ref string text, object applet, string id)
        {
            string value = LoadLocalString(id, applet);
            if (value == null)
            {
                return new Result(this, 1, ResultSeverity.Error, "No local string " + id + ".");
            }
            text = value;
            return Result.Success;
        }
    }
}
