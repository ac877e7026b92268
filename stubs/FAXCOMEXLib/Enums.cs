// 替身：Windows 传真服务的 COM 接口 FAXCOMEXLib 的枚举，只含本库与替身用到的成员。
namespace FAXCOMEXLib
{
    /// <summary>
    /// 任务状态，保留服务的标志值（Task.SendStatus 以数字保存）
    /// </summary>
    public enum FAX_JOB_STATUS_ENUM
    {
        fjsPENDING = 1,
        fjsINPROGRESS = 2,
        fjsFAILED = 8,
        fjsPAUSED = 16,
        fjsNOLINE = 32,
        fjsRETRIES_EXCEEDED = 128,
        fjsCOMPLETED = 256,
        fjsCANCELED = 512,
        fjsCANCELING = 1024
    }

    /// <summary>
    /// 任务扩展状态
    /// </summary>
    public enum FAX_JOB_EXTENDED_STATUS_ENUM
    {
        fjesNONE,
        fjesDISCONNECTED,
        fjesCALL_COMPLETED
    }

    /// <summary>
    /// 任务优先级
    /// </summary>
    public enum FAX_PRIORITY_TYPE_ENUM
    {
        fptLOW,
        fptNORMAL,
        fptHIGH
    }

    /// <summary>
    /// 发送时间类型
    /// </summary>
    public enum FAX_SCHEDULE_TYPE_ENUM
    {
        fstSPECIFIC_TIME
    }

    /// <summary>
    /// 设备接收方式
    /// </summary>
    public enum FAX_DEVICE_RECEIVE_MODE_ENUM
    {
        /// <summary>
        /// NO_ANSWER is 0 here; FAXCOMEXLib gives it 2 and AUTO_ANSWER 0.
        /// </summary>
        fdrmNO_ANSWER,
        fdrmAUTO_ANSWER
    }
}
