namespace ChaosEngine.GPU.Core
{
    /// <summary>
    /// GPU buffer contract that each backend implements.
    /// </summary>
    public abstract class vDataBuffer
    {
        public abstract void CreateBuffer();
        public abstract void SetData(float[] data);
        public abstract void FreeData();
    }
}
