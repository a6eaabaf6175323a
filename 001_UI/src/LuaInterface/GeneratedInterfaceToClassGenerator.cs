using System;
using System.Linq;
using System.CodeDom;
using System.CodeDom.Compiler;

namespace LuaInterface
{
    /*
     * Class used to generate generator implementations for delegates.
     */
    internal class DelegateGenerator
    {
        ObjectTranslator translator;
        Type delegateType;
        public DelegateGenerator(ObjectTranslator translator, Type delegateType)
        {
            this.translator = translator;
            this.delegateType = delegateType;
        }

        /// <summary>
        /// Reads the Lua function at stackPos and returns it as a delegate of delegateType.
        /// </summary>
        public object extractGenerated(IntPtr luaState, int stackPos)
        {
            return CodeGeneration.Instance.GetDelegate(delegateType, translator.getFunction(luaState, stackPos));
        }
    }

    /*
     * Class used to generate implementations of C# classes
     */
    internal class ClassGenerator
    {
        ObjectTranslator translator;
        Type klass;

        public ClassGenerator(ObjectTranslator translator, Type klass)
        {
            this.translator = translator;
            this.klass = klass;
        }
        
        /*
         * Extracts an implementation of klass by calling CodeGeneration.
         * Use this method to generate a class automatically from a 
         * LuaTable
         */
        public object extractGenerated(IntPtr luaState, int stackPos)
        {
            return CodeGeneration.Instance.GetClassInstance(klass, translator.getTable(luaState, stackPos));
        }
    }
}
