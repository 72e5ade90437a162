/*
 * Castle DynamicProxy interceptor for controller calls. It logs the method name before running it,
 * logs and swallows any exception it throws, and then logs completion in both cases.
 */
using System;
using System.IO;
using System.Linq;
using Castle.DynamicProxy;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler
{
    public class PowerPointInterceptor : IInterceptor
    {
        public void Intercept(IInvocation invocation)
        {
            PreProceed(invocation);
            try
            {
                // A caught exception is logged but not rethrown, so the caller sees a normal
                // return and the completion log still follows.
                invocation.Proceed();
            }
            catch (Exception ex)
            {
                string name = invocation.Method.Name;
                LoggerManager.LogInstance.ErrorFormat("执行方法:{0}出现异常：{1}", name, ex);
            }
            PostProceed(invocation);
        }

        public bool PreProceed(IInvocation invocation)
        {
            bool result = true;
            try
            {
                object[] arguments = invocation.Arguments;
                string name = invocation.Method.Name;
                LoggerManager.LogInstance.InfoFormat("开始执行{0}成功", name);
                arguments.Count();
                // With exactly two arguments, the first must name an existing file. A non-string
                // becomes null, and File.Exists(null) is false.
                if (arguments.Count() == 2 && !File.Exists(arguments[0] as string))
                {
                    return result = false;
                }
            }
            catch (Exception)
            {
                return result = false;
            }
            return result;
        }

        public void PostProceed(IInvocation invocation)
        {
            string name = invocation.Method.Name;
            LoggerManager.LogInstance.InfoFormat("执行{0}成功", name);
        }
    }
}
