using System;
using System.Collections.Generic;

namespace IRDatabase
{
    public class Brand
    {
        public int ID;
        public string Name;
    }

    public class DeviceType
    {
        public int ID;
        public string Name;
    }

    public class DeviceModel
    {
        public int ID;
        public int BrandID;
        public int TypeID;
        public string Name;
    }

    /// <summary>
    /// A library function with its IR code and, for a toggle pair, the second code (else null).
    /// </summary>
    public class Function
    {
        public int ID;
        public int ModelID;
        public string Name;
        public IRCode Code;
        public IRCode ToggleCode;
    }

    public class IRCode
    {
        public byte[] Data;

        public IRCode(byte[] data)
        {
            Data = data;
        }
    }

    /// <summary>
    /// One library held in memory: brands, device types, models and their functions.
    /// </summary>
    public class DBCache
    {
        private int version;
        private List<Brand> brandList = new List<Brand>();
        private List<DeviceType> typeList = new List<DeviceType>();
        private List<DeviceModel> modelList = new List<DeviceModel>();
        private List<Function> functionList = new List<Function>();

        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        public List<Brand> BrandList { get { return brandList; } }
        public List<DeviceType> TypeList { get { return typeList; } }
        public List<DeviceModel> ModelList { get { return modelList; } }
        public List<Function> FunctionList { get { return functionList; } }

        /// <summary>
        /// The models of a brand; a null type means every type.
        /// </summary>
        public List<DeviceModel> GetModels(Brand brand, DeviceType type)
        {
            return modelList.FindAll(m => m.BrandID == brand.ID && (type == null || m.TypeID == type.ID));
        }

        public List<Function> GetFunctions(int modelID)
        {
            return functionList.FindAll(f => f.ModelID == modelID);
        }

        /// <summary>
        /// Two entries: the function's code, and the second toggle code or null.
        /// </summary>
        public IRCode[] GetIRCode(int functionID)
        {
            Function function = functionList.Find(f => f.ID == functionID);
            return new IRCode[] { function.Code, function.ToggleCode };
        }

        public void Clear()
        {
            brandList.Clear();
            typeList.Clear();
            modelList.Clear();
            functionList.Clear();
        }
    }
}
