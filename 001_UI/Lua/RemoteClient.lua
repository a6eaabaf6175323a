-- 由 C# RemoteClient 转来的服务调用; 结果交给 C# 传来的 handler
RemoteClient = {}

local RemoteServiceManager = luanet.import_type('RemoteService.RemoteServiceManager')
local RemoteServiceRequest = luanet.import_type('RemoteService.RemoteServiceRequest')

-- 限时捐献排行: 前 top 名, detailRank 时带详细信息
function RemoteClient.GetTimedDonationInfo(top, detailRank, handler)
    local request = RemoteServiceRequest('Activity.getTimedDonationInfo', nil, handler)
    request:PutParam('top', top)
    request:PutParam('detailRank', detailRank)
    RemoteServiceManager.Instance:InvokeService(request)
end
