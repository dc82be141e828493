/*
 * Wraps the outcome of a PowerShell run as a success flag, an error message and either one value
 * in Data or a list in Datas. ErrorResult and the single-value SuccessResult keep the empty list
 * the constructor puts in Datas; the list overload replaces it and leaves Data at its default. No
 * factory sets ErrorCode, so it stays zero.
 */
using System.Collections.Generic;

namespace WELBELOR.HyperV.API
{
    public class PSResult<T>
    {
        public PSResult()
        {
            Datas = new List<T>();
        }
        public static PSResult<T> ErrorResult(string message)
        {
            return new PSResult<T>()
            {
                Succeeded = false,
                ErrorMessage = message,
                Data = default(T)
            };
        }

        public static PSResult<T> SuccessResult(T t)
        {
            return new PSResult<T>()
            {
                Succeeded = true,
                ErrorMessage = "",
                Data = t
            };
        }
        public static PSResult<T> SuccessResult(List<T> ts)
        {
            return new PSResult<T>()
            {
                Succeeded = true,
                ErrorMessage = "",
                Datas = ts
            };
        }

        public bool Succeeded { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public T Data { get; set; }
        public List<T> Datas { get; set; } 
    }
}
