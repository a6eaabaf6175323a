-- 英雄转生页 (名为 HeroSynthesis 的 GameObject, 挂 HeroSynthesisCtrl)
HeroSynthesis = {}

local HeroSynthesisCtrl = luanet.ctype(luanet.import_type('HeroSynthesisCtrl'))

-- MyArrayPage 取到的可转生配置 {heroId: {target, material}} 交给 HeroSynthesisCtrl, 并按它重新初始化
function HeroSynthesis.SetSynthesisData(go, data)
    local ctrl = go:GetComponent(HeroSynthesisCtrl)
    ctrl.SynthesisData = data
    -- 页面随即显示: 先激活 (未 Awake 的在此 Awake), 再按新数据 Init
    go:SetActive(true)
    go:SendMessage('Init')
end

-- 候选列表里点选的英雄成为转生对象
function HeroSynthesis.SetSelectedHero(go, hero)
    go:GetComponent(HeroSynthesisCtrl).SelectedHero = hero
end
