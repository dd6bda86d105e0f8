include "Math.thrift"

namespace netstd Test.Service

struct SharedTex { 1: required i32 Width, 2: required i32 Height, 3: required i32 Format, 4: required i64 Handle }

service TestService
{
    SharedTex Initialize(1: Math.Pose pose)
    Math.Pose Synchronize()
}
