using System;

namespace Core
{
    /// <summary>
    /// Immutable pair that can also be read by index 0 or 1.
    /// </summary>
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
                        // Any index other than 0 or 1 throws.
                        throw new IndexOutOfRangeException();
                }
            }
        }

    }
}
