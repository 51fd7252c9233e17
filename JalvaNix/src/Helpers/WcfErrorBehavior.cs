/*
 * Routes unhandled service errors into the program's error log. When the host opens, WCF calls
 * ApplyDispatchBehavior on the attribute, which creates one handler of the given type and adds
 * that same instance to every channel dispatcher, so all endpoints share it. WcfErrorHandler
 * records the failing method's name and the message, then returns false, which leaves WCF to its
 * default handling of the session. ProvideFault leaves the reply fault as WCF built it.
 */
using System;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace JalvaNix.Helpers
{
    /// <summary>
    /// Поведение сервиса: ставит обработчик ошибок на каждый диспетчер каналов
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class WcfErrorBehaviorAttribute : Attribute, IServiceBehavior
    {
        private readonly Type errorHandlerType;

        public WcfErrorBehaviorAttribute(Type errorHandlerType)
        {
            this.errorHandlerType = errorHandlerType;
        }

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            // The given type must implement IErrorHandler and have a public parameterless
            // constructor; otherwise the creation or the cast throws and the host fails to open.
            IErrorHandler errorHandler = (IErrorHandler)Activator.CreateInstance(errorHandlerType);
            foreach (ChannelDispatcherBase dispatcherBase in serviceHostBase.ChannelDispatchers)
            {
                (dispatcherBase as ChannelDispatcher)?.ErrorHandlers.Add(errorHandler);
            }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }
    }

    /// <summary>
    /// Сохраняет необработанную ошибку сервиса, как это делают блоки catch самого сервиса
    /// </summary>
    public class WcfErrorHandler : IErrorHandler
    {
        public bool HandleError(Exception error)
        {
            // TargetSite is null when the throwing method is unknown, and then an empty method
            // name is logged.
            SolriFen.Helpers.Utils.SaveWSError(error.TargetSite?.Name ?? "", error.Message);
            return false;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault)
        {
        }
    }
}
