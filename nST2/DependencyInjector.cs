/*
 * Builds one Unity container for the whole application and fills it when Instance is first read.
 * Registration first maps classes to interfaces by naming convention across all loaded assemblies.
 * Explicit calls then replace some of those mappings or add ones the convention misses, and the
 * Diagnostic extension is added last. Views and startup code get their view models and services
 * through Resolve, ResolveAll and BuildUp, which all go straight to this container.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Access;
using CoreComponents.BoundaryInterfaces;
using CoreComponents.UseCaseInteractors;
using InterfaceAdapters;
using InterfaceAdapters.Alerts;
using InterfaceAdapters.FaultLog;
using nST2.viewmodels;
using ConfigurationSettingsInterfaces;
using ConfigurationSettings;
using ConnectionManager;
using ConnectionManagerInterfaces;
using DeviceDataModel;
using BrasaNex;
using SolmeTor;
using SolmeTor.Pump;
using CalriZa;
using FeuuData.API;
using FeuuDataInterfaces;
using TalneRa;
using EvvaNor;
using ModbusDeviceInterfaces;
using ModbusDeviceInterfaces.ResponseHandler;
using ModbusFramework;
using ModbusFramework.ResponseHandler;
using ModbusMaster;
using nST2.FrameworksAndDrivers;
using PumpUpdateManagers;
using PumpUpdateManagersInterfaces;
using PumpUpdateScanner;
using PumpUpdater;
using PumpUpdaterInterfaces;
using Resources = nST2.Resources;
using SystemLogger;
using Unity;
using Unity.Extension;
using Unity.Injection;
using Unity.Lifetime;
using Unity.RegistrationByConvention;

namespace nST2
{
    /// <summary>
    /// DependencyInjector class controls all dependencies of the application thought use of DI framework (Unity)
    /// </summary>
    public class DependencyInjector: IDependencyInjector
    {
        /// <summary>
        /// Created on the first read of Instance and reused after that; because the constructor is
        /// private, Instance is the only way to get an injector.
        /// </summary>
        private static IDependencyInjector _instance;
        private string _defaultSerialChannel;
        private string _defaultPumpVariantId;
        /// <summary>
        /// Internal, so code in the same assembly can use the container directly; Container exposes
        /// it only as object.
        /// </summary>
        internal IUnityContainer _container;
        
        // Instance of dependency injector
        public static IDependencyInjector Instance => _instance = _instance ?? new DependencyInjector();
        
        // Instance of container
        public object Container => _container;

        /// <summary>
        /// DependencyInjector constructor
        /// </summary>
        private DependencyInjector()
        {
            _container = new UnityContainer();

            // Both values are read from appSettings by keys held in the resource strings; a
            // missing key gives null.
            _defaultSerialChannel = ConfigurationManager.AppSettings[Resources.ResourceStrings.DefaultSerialChannel];
            _defaultPumpVariantId = ConfigurationManager.AppSettings[Resources.ResourceStrings.DefaultPumpVariantID];

            // All registration happens here, once, before any caller can reach the container
            // through Instance.
            RegisterInterfaces();
            RegisterInstances();
        }

        /// <summary>
        /// Register Types
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        public void RegisterType<T1, T2>()
        {
            
        }

        /// <summary>
        /// Register Instance
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
            public void RegisterInstance<T1, T2>()
        {
            
        }

        /// <summary>
        /// Register interfaces
        /// </summary>
        public void RegisterInterfaces()
        {
            // Maps each class in the assemblies loaded at this moment to the interface whose name
            // matches it (Foo to IFoo), under the default name with one instance per container;
            // the final true lets a mapping replace an existing one for the same type.
            _container.RegisterTypes(
                AllClasses.FromLoadedAssemblies(), 
                WithMappings.FromMatchingInterface,
                WithName.Default,
                WithLifetime.ContainerControlled,
                null,
                true);

            // Registrations without a lifetime manager build a new object on every resolve,
            // replacing any per-container lifetime the convention step gave the same interface.
            _container.RegisterType<IModbusMaster, ModbusMasterWrapper>();

            _container.RegisterType<IModbusFrameworkController, ModbusFrameworkController>();
			// ContainerControlledLifetimeManager keeps a single instance per container, created on
			// the first resolve and shared by every consumer.
			_container.RegisterType<IPumpMonitor, PumpMonitor>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IAppSettingsConfig, AppSettingsConfig>(new ContainerControlledLifetimeManager());


			_container.RegisterType<IDeviceConnectionBroker, DeviceConnectionBroker>(new ContainerControlledLifetimeManager());
			_container.RegisterType<IFullScaleValuesReader, FullScaleValuesReader>(new ContainerControlledLifetimeManager());

			
            _container.RegisterType<IShowDevicesInteractor, ShowDevicesInteractor>();

			_container.RegisterType<IFaultLogDataAccessor, FaultLogDataAccessor>();
			_container.RegisterType<IModbusCommsDriver, ModbusCommsDriver>(new ContainerControlledLifetimeManager());
			_container.RegisterType<IFaultLogDataConsumer, FaultLogGateway>();
			_container.RegisterType<IFilePathLocator, FilePathLocator>(new ContainerControlledLifetimeManager());
			_container.RegisterType<IPumpMonitor, PumpMonitor>(new ContainerControlledLifetimeManager());

			
			_container.RegisterType<IAppSettingsConfig, AppSettingsConfig>(new ContainerControlledLifetimeManager());
			_container.RegisterType<ISystemLogWrapper, SystemLogWrapper>(new ContainerControlledLifetimeManager());


			_container.RegisterType<IPumpUpdateSearchController, PumpUpdateSearchController>();
            _container.RegisterType<INextSoftwareScanner, NextSoftwareScanner>();
            _container.RegisterType<INxdsClientInterfaceScanner, NxdsClientInterfaceScanner>();


			_container.RegisterType<ISyncDataController, SyncDataController>();
            _container.RegisterType<ISoftwareUpdateProgressNotifier, SoftwareUpdateProgressNotifier>(
				new ContainerControlledLifetimeManager());
			
            _container.RegisterType<IParameterDataCache, ParameterDataCache>(new ContainerControlledLifetimeManager());

			_container.RegisterType<IResponseHandlerFactory, ModbusResponseHandlerFactory>();

            // RegisterSingleton also gives one shared instance for the container.
            _container.RegisterSingleton<IAccessControl, AccessControl>();

			_container.RegisterType<ISidebarViewModel, SideBarViewModel>();

			// The connection name is resolved now, during registration, so ISystemConfigProvider
			// has to be mapped already by the convention step. SqlCompactRepo always gets this
			// fixed string, which SystemConfigProvider takes from the FeuuDb app setting or,
			// failing that, sets to FeuuEntities.
			_container.RegisterType<ITalneRa, SqlCompactRepo>(new ContainerControlledLifetimeManager(),
				new InjectionConstructor(_container.Resolve<ISystemConfigProvider>()[SystemConfigProvider.SystemSetting.DbConnectionName]));

			_container.RegisterType<IWarningsAlertsDisplayGateway, WarningAlertsGateway>(new ContainerControlledLifetimeManager());
			_container.RegisterType<IFaultAlertsDisplayGateway, FaultAlertsGateway>(new ContainerControlledLifetimeManager());
			_container.RegisterType<IAlertConfig, AlertsConfig>(new ContainerControlledLifetimeManager());
			// AlertsDisplayInteractor handles requests of AlertsDisplayRequestMessage, and a new
			// one is made on each resolve.
			_container.RegisterType<IRequestHandler<AlertsDisplayRequestMessage, AlertsDisplayResponseMessage>,
				AlertsDisplayInteractor>();
        }
        
        /// <summary>
        /// Registers instances
        /// </summary>
        public void RegisterInstances()
        {
			// Added after all registrations, so it covers resolves made after construction but not
			// the ISystemConfigProvider resolve done during registration.
			_container.AddExtension(new Diagnostic());   // Unity Diagnostic library register instance
        }
        
        /// <summary>
        /// Returns generic resolver
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Resolve<T>()
        {
             return _container.Resolve<T>();
        }

        /// <summary>
        /// Returns Resolver
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public object Resolve(Type t)
        {
           return _container.Resolve(t);
        }
        
        /// <summary>
        /// Returns all resolvers
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public IEnumerable<object> ResolveAll(Type t)
        {
            return _container.ResolveAll(t);
        }          
        
        /// <summary>
        /// Builds up the given instance and returns its type
        /// </summary>
        /// <param name="instance"></param>
        /// <returns></returns>
        public Type BuildUp(object instance)
        {
            // BuildUp fills the injectable members of an object created elsewhere; a null instance
            // throws NullReferenceException at GetType before the container is called.
            _container.BuildUp(instance.GetType(), instance);
            return instance.GetType();
        }
    }
}
