/*
 * Declares the protobuf-mapped kinds of verification code and the scenes an email code is sent
 * for, each carrying its wire name.
 */
using Google.Protobuf.Reflection;

namespace Evlalor.Services.Auth;

public enum CodeType
{
    /* 邮箱 */
    [OriginalName("Email")] Email = 0,
}

/* 邮箱验证码 - 场景 */
public enum SceneType
{
    [OriginalName("LoginScene")] LoginScene, //0,
    [OriginalName("Register")] Register, //1,
    [OriginalName("BindDevice")] BindDevice, //2,
    [OriginalName("ApplySvip")] ApplySvip, //3,
}
