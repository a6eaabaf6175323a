using System;
using System.Collections;
using System.Collections.Generic;

namespace TaskLib
{
    public class TaskManagerConfig
    {
        /// <summary>"task" 配置表的行</summary>
        public List<IDictionary> TasksConfig { get; set; }

        /// <summary>TaskService.loadTasks 返回的进度: { taskId: { "status", "quantity", "isNew" } }</summary>
        public IDictionary TaskProgress { get; set; }

        public ITaskTransport TaskTransport { get; set; }

        /// <summary>处理器名 (配置的 msgType) → 任务类</summary>
        public Dictionary<string, Type> RegisterTypeDict { get; set; }
    }
}
