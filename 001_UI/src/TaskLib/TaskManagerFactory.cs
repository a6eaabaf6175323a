namespace TaskLib
{
    public static class TaskManagerFactory
    {
        /// <summary>
        /// Null until CreateManager has run (after TaskService.loadTasks).
        /// </summary>
        public static TaskManager CurrentManager { get; private set; }

        public static TaskManager CreateManager(TaskManagerConfig config)
        {
            CurrentManager = new TaskManager(config);
            return CurrentManager;
        }
    }
}
