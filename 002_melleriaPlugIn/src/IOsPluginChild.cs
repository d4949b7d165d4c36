using melleria.Messaging;
using System;

namespace melleria.PlugIn
{
    /// <summary>
    /// This is the most common interface class for plugin classe modules like, used for child or visual-child or for
    /// device based plugins.
    /// </summary>
    public interface IOsPluginChild : ISafetyUnit, IOsPluginTool, ICloneable
    {
        /// <summary>
        /// The application plugin which understands this child plugin part for safety pattern like, Move unit for move
        /// area or Safe-State unit for process safety.
        /// </summary>
        IOsPluginChild Container { set; get; }

        /// <summary>
        /// True to execute this plugin otherwise false. Default is false.
        /// </summary>
        bool IsActive { set; get; }

        /// <summary>
        /// Use this property to determinate the current child state.
        /// </summary>
        eChildState State { get; }

        /// <summary>
        /// An initialize command to set the variable default condition. This call should be blocked by safety scope.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        bool Init();

        /// <summary>
        /// Call this method to cycle execute the child unit.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        bool CycleUpdate();

        /// <summary>
        /// Use to clear your specified entity.
        /// </summary>
        void Clear();
    }
}
