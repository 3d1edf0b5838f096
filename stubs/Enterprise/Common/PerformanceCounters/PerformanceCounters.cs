// Stand-in for the maker's platform (Enterprise.Common.PerformanceCounters): performance counter registration.
using System;
using Enterprise.Common.Localizing;
using Enterprise.Common.Logging;

namespace Enterprise.Common.PerformanceCounters
{
    public sealed class PerformanceCounterDescriptor
    {
    }

    public sealed class PerformanceCounterCategoriesManager
    {
        private readonly IComponentLogger _logger;

        public PerformanceCounterCategoriesManager(IComponentLogger logger)
        {
            _logger = logger;
        }

        public void DeleteCategory(string categoryName)
        {
            throw new NotImplementedException();
        }
    }

    public sealed class PerformanceCounterRegistrar : IDisposable
    {
        private readonly string _categoryName;
        private readonly string _categoryDescription;
        private readonly PerformanceCounterCategoriesManager _categoriesManager;
        private readonly IResourceProvider _resourceProvider;

        public PerformanceCounterRegistrar(string categoryName, string categoryDescription, PerformanceCounterCategoriesManager categoriesManager, IResourceProvider resourceProvider)
        {
            _categoryName = categoryName;
            _categoryDescription = categoryDescription;
            _categoriesManager = categoriesManager;
            _resourceProvider = resourceProvider;
        }

        public void AddAccumulatingCounter(PerformanceCounterDescriptor descriptor)
        {
            throw new NotImplementedException();
        }

        public void AddCyclesPerSecondCounter(PerformanceCounterDescriptor descriptor)
        {
            throw new NotImplementedException();
        }

        public void AddAverageTimeSpentCounter(PerformanceCounterDescriptor descriptor)
        {
            throw new NotImplementedException();
        }

        public void AddActiveEntitiesCounter(PerformanceCounterDescriptor descriptor)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }
}
