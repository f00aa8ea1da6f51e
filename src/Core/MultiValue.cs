/*
 * Groups two to five values of independent types into one object, with v1 to v5 holding them in
 * argument order. Each property has a private setter and is assigned only in the constructor, so a
 * holder's values cannot be changed after it is built. The static MultiValue class lets callers
 * build one through Create, with the type arguments inferred from the values. Only the two-value
 * form offers positional read access through an indexer.
 */
using System;

namespace Core
{
    public class MultiValue<T1, T2>
    {
        public T1 v1
        {
            get;
            private set;
        }

        public T2 v2
        {
            get;
            private set;
        }

        public MultiValue(T1 value1, T2 value2)
        {
            this.v1 = value1;
            this.v2 = value2;
        }

        /// <summary>
        /// Values come back as object, so callers must cast. Index 0 gives v1 and 1 gives v2; any
        /// other index, such as -1 or 2, throws IndexOutOfRangeException.
        /// </summary>
        public object this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return this.v1;
                    case 1:
                        return this.v2;
                    default:
                        throw new IndexOutOfRangeException();
                }
            }
        }

    }

    /// <summary>
    /// Unlike the two-value form, this form has no indexer, so its values are read only through v1
    /// to v3.
    /// </summary>
    public class MultiValue<T1, T2, T3>
    {
        public T1 v1
        {
            get;
            private set;
        }

        public T2 v2
        {
            get;
            private set;
        }

        public T3 v3
        {
            get;
            private set;
        }

        public MultiValue(T1 value1, T2 value2, T3 value3)
        {
            this.v1 = value1;
            this.v2 = value2;
            this.v3 = value3;
        }
    }

    public class MultiValue<T1, T2, T3, T4>
    {
        public T1 v1
        {
            get;
            private set;
        }

        public T2 v2
        {
            get;
            private set;
        }

        public T3 v3
        {
            get;
            private set;
        }

        public T4 v4
        {
            get;
            private set;
        }

        public MultiValue(T1 value1, T2 value2, T3 value3, T4 value4)
        {
            this.v1 = value1;
            this.v2 = value2;
            this.v3 = value3;
            this.v4 = value4;
        }
    }

    public class MultiValue<T1, T2, T3, T4, T5>
    {
        public T1 v1
        {
            get;
            private set;
        }

        public T2 v2
        {
            get;
            private set;
        }

        public T3 v3
        {
            get;
            private set;
        }

        public T4 v4
        {
            get;
            private set;
        }

        public T5 v5
        {
            get;
            private set;
        }

        public MultiValue(T1 value1, T2 value2, T3 value3, T4 value4, T5 value5)
        {
            this.v1 = value1;
            this.v2 = value2;
            this.v3 = value3;
            this.v4 = value4;
            this.v5 = value5;
        }
    }

    /// <summary>
    /// Builds a MultiValue of two to five values, keeping their order as v1, v2, ...
    /// </summary>
    public static class MultiValue
    {
        /// <summary>
        /// The type arguments are inferred, so Create(3, "a") yields a MultiValue&lt;int,
        /// string&gt; without naming the types.
        /// </summary>
        public static MultiValue<T1, T2> Create<T1, T2>(T1 value1, T2 value2)
        {
            return new MultiValue<T1, T2>(value1, value2);
        }

        public static MultiValue<T1, T2, T3> Create<T1, T2, T3>(T1 value1, T2 value2, T3 value3)
        {
            return new MultiValue<T1, T2, T3>(value1, value2, value3);
        }

        public static MultiValue<T1, T2, T3, T4> Create<T1, T2, T3, T4>(T1 value1, T2 value2, T3 value3, T4 value4)
        {
            return new MultiValue<T1, T2, T3, T4>(value1, value2, value3, value4);
        }

        public static MultiValue<T1, T2, T3, T4, T5> Create<T1, T2, T3, T4, T5>(T1 value1, T2 value2, T3 value3, T4 value4, T5 value5)
        {
            return new MultiValue<T1, T2, T3, T4, T5>(value1, value2, value3, value4, value5);
        }
    }
}
