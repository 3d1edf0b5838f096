// Stand-in for the maker's platform (Enterprise.Common.PerformanceCounters): counter categories kept where Windows registers them, HKLM\SYSTEM\CurrentControlSet\Services\<category>\Performance.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;
using Microsoft.Win32;

namespace Enterprise.Common.PerformanceCounters
{
    public sealed class PerformanceCounterDescriptor
    {
        public PerformanceCounterDescriptor(string name) => Name = name;

        public string Name { get; }
    }

    public sealed class PerformanceCounterCategoriesManager
    {
        private readonly IComponentLogger _logger;

        public PerformanceCounterCategoriesManager(IComponentLogger logger) => _logger = logger;

        public void CreateCategory(string categoryName, string categoryHelp, List<string> counterNames, List<string> counterTypes)
        {
            DeleteCategory(categoryName);
            using (var key = Registry.LocalMachine.CreateSubKey(Key(categoryName) + @"\Performance"))
            {
                key.SetValue("Category Help", categoryHelp);
                key.SetValue("Counter Names", counterNames.ToArray());
                key.SetValue("Counter Types", counterTypes.ToArray());
            }
        }

        public void DeleteCategory(string categoryName) => Registry.LocalMachine.DeleteSubKeyTree(Key(categoryName), false);

        private static string Key(string categoryName) => @"SYSTEM\CurrentControlSet\Services\" + categoryName;
    }

    public sealed class PerformanceCounterRegistrar : IDisposable
    {
        private readonly string _categoryName;
        private readonly string _categoryDescription;
        private readonly PerformanceCounterCategoriesManager _categoriesManager;
        private readonly IResourceProvider _resourceProvider;
        private readonly List<string> _names = new List<string>();
        private readonly List<string> _types = new List<string>();

        public PerformanceCounterRegistrar(string categoryName, string categoryDescription, PerformanceCounterCategoriesManager categoriesManager, IResourceProvider resourceProvider)
        {
            _categoryName = categoryName;
            _categoryDescription = categoryDescription;
            _categoriesManager = categoriesManager;
            _resourceProvider = resourceProvider;
        }

        public void AddAccumulatingCounter(PerformanceCounterDescriptor descriptor) => Add(descriptor.Name, PerformanceCounterType.NumberOfItems64);

        public void AddCyclesPerSecondCounter(PerformanceCounterDescriptor descriptor) => Add(descriptor.Name, PerformanceCounterType.RateOfCountsPerSecond64);

        public void AddAverageTimeSpentCounter(PerformanceCounterDescriptor descriptor)
        {
            Add(descriptor.Name, PerformanceCounterType.AverageTimer32);
            Add(descriptor.Name + " base", PerformanceCounterType.AverageBase);
        }

        public void AddActiveEntitiesCounter(PerformanceCounterDescriptor descriptor) => Add(descriptor.Name, PerformanceCounterType.NumberOfItems32);

        public void Dispose() => _categoriesManager.CreateCategory(_categoryName, _categoryDescription, _names, _types);

        private void Add(string name, PerformanceCounterType type)
        {
            _names.Add(name);
            _types.Add(type.ToString());
        }
    }
}
