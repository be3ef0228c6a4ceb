-- A small planning scenario to run the program on (loaded after schema.sql by create-database.sh).
--
-- Scenario DEMO, version V1, segment S1, plant P1. Times in the tables are UTC; the parameter
-- UTC_OFFSET (+09:00) gives the plant's local time, in which the plan starts on Monday
-- 2025-03-03 08:00. Shifts run 08:00-17:00 local; machine M1 also stops for lunch 12:00-13:00.
--
-- Users (passwords in the program's PBKDF2 form: SHA-1, 10000 rounds, 32 bytes, hex):
--   planner / planner123  enabled
--   blocked / blocked123  blocked

INSERT INTO `cm_user` (`LOGIN_ID`, `NAME`, `PWD`, `SALT`, `EMAIL`, `STATUS`, `CREATED_AT`) VALUES
('planner', 'Plant planner', 'E2983A8A96D0F7874770B41CB2B0162140D26554AD32DBD33FBAE1AFEA7EF5E9', 'c1f0e2d3-planner', 'planner@example.com', 'enabled', '2025-01-06 00:00:00'),
('blocked', 'Former planner', '7E11E7FE03E8E2623C1434D0BB07AEF0E7AFA579E70013BA62B26288581EB8AC', '7a9b0c1d-blocked', 'former@example.com', 'blocked', '2025-01-06 00:00:00');

INSERT INTO `cm_scenario` (`NAME`, `SITE_NAME`, `MODULE_NAME`, `DESCRIPTION`, `SEGMENT`, `IS_FINAL`, `IS_PUBLISHED`, `CREATED_AT`, `UPDATED_AT`) VALUES
('DEMO', 'P1', 'PS', 'Weekly plan of plant P1', 'S1', 0, 0, '2025-02-28 09:00:00', '2025-02-28 09:00:00');

INSERT INTO `cm_scenario_version` (`SCENARIO_NAME`, `VERSION`, `DESCRIPTION`, `IS_FINAL`, `STATUS`, `CREATED_AT`, `UPDATED_AT`) VALUES
('DEMO', 'V1', 'First plan', 0, 'DONE', '2025-02-28 09:00:00', '2025-02-28 09:00:00');

INSERT INTO `spp_parameter` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PARAM_CODE`, `PARAM_NAME`, `PARAM_VALUE`, `PARAM_TYPE`, `DISPLAY`, `APPLY`) VALUES
('DEMO', 'V1', 'UTC_OFFSET', 'UTC offset of the plant', '+09:00', 'STRING', 1, 1),
('DEMO', 'V1', 'PLAN_START_TIME', 'Plan start (local)', '2025-03-03 08:00', 'DATETIME', 1, 1),
('DEMO', 'V1', 'TIMEBUCKET_LENGTH', 'Time bucket length (min)', '60', 'NUMBER', 1, 1),
('DEMO', 'V1', 'TIMEBUCKET_COUNT', 'Time bucket count', '168', 'NUMBER', 1, 1),
('DEMO', 'V1', 'CALENDAR_PRESET', 'Work calendar preset', 'DEFAULT', 'STRING', 1, 1),
('DEMO', 'V1', 'DAY_START_TIME', 'Start of the working day', '08:00', 'STRING', 1, 1),
('DEMO', 'V1', 'SG_DISPLAY_UNCRITICAL_INV', 'Show the stock of uncritical items', 'N', 'STRING', 1, 1);

INSERT INTO `spc_code_master` (`GROUP_CODE`, `CODE`, `CATEGORY`, `NAME`, `DESCRIPTION`) VALUES
('OPERATION_STATUS', '1', 'PS', 'Planned', 'Scheduled by the planner'),
('OPERATION_STATUS', '5', 'PS', 'Started', 'Work has started'),
('OPERATION_STATUS', '9', 'PS', 'Completed', 'Finished; shown read-only');

INSERT INTO `spp_division` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `DIVISION_CODE`, `DIVISION_NAME`) VALUES
('DEMO', 'V1', 'D1', 'Machining'),
('DEMO', 'V1', 'D2', 'Assembly');

INSERT INTO `spp_resource` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `RESOURCE_CODE`, `RESOURCE_NAME`, `RESOURCE_TYPE`, `DIVISION_CODE`, `RESOURCE_MODEL`, `QUANTITY`, `CAPA_FACTOR`, `BATCH_SIZE`, `SLACK_PERCENT`, `COST`, `STATUS`, `IS_BREAKABLE`, `DISPLAY_ORDER`, `IN_SCOPE`, `IS_VIRTUAL`, `DISPLAY`, `NO_AUTO_PLAN`, `EFFECTIVE_DATE`) VALUES
('DEMO', 'V1', 'P1', 'M1', 'Machining center 1', 'M', 'D1', 'MC-500', 1, 1, 0, 0, 0, 'ACTIVE', 1, 1, 1, 0, 1, 0, '2025-01-01 00:00:00'),
('DEMO', 'V1', 'P1', 'M2', 'Machining center 2', 'M', 'D1', 'MC-500', 1, 1, 0, 0, 0, 'ACTIVE', 1, 2, 1, 0, 1, 0, '2025-01-01 00:00:00'),
('DEMO', 'V1', 'P1', 'A1', 'Assembly line 1', 'M', 'D2', 'AL-10', 1, 1, 0, 0, 0, 'ACTIVE', 1, 3, 1, 0, 1, 0, '2025-01-01 00:00:00'),
('DEMO', 'V1', 'P1', 'J1', 'Shaft jig', 'S', 'D1', NULL, 1, 1, 0, 0, 0, 'ACTIVE', 1, 4, 1, 0, 0, 0, '2025-01-01 00:00:00');

-- Non-working time: every night 17:00-08:00 local (08:00-23:00 UTC), and M1's lunch
-- 12:00-13:00 local (03:00-04:00 UTC), from the night before the plan start to Friday.
INSERT INTO `spp_resource_break` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `RESOURCE_CODE`, `START_TIME`, `END_TIME`, `BREAK_TYPE`, `DESCRIPTION`) VALUES
('DEMO', 'V1', 'P1', 'M1', '2025-03-02 08:00:00', '2025-03-02 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'M1', '2025-03-03 03:00:00', '2025-03-03 04:00:00', 'Rest', 'Lunch'),
('DEMO', 'V1', 'P1', 'M1', '2025-03-03 08:00:00', '2025-03-03 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'M1', '2025-03-04 03:00:00', '2025-03-04 04:00:00', 'Rest', 'Lunch'),
('DEMO', 'V1', 'P1', 'M1', '2025-03-04 08:00:00', '2025-03-04 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'M1', '2025-03-05 03:00:00', '2025-03-05 04:00:00', 'Rest', 'Lunch'),
('DEMO', 'V1', 'P1', 'M1', '2025-03-05 08:00:00', '2025-03-05 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'M1', '2025-03-06 03:00:00', '2025-03-06 04:00:00', 'Rest', 'Lunch'),
('DEMO', 'V1', 'P1', 'M1', '2025-03-06 08:00:00', '2025-03-06 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'M1', '2025-03-07 03:00:00', '2025-03-07 04:00:00', 'Rest', 'Lunch'),
('DEMO', 'V1', 'P1', 'M1', '2025-03-07 08:00:00', '2025-03-07 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'M2', '2025-03-02 08:00:00', '2025-03-02 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'M2', '2025-03-03 08:00:00', '2025-03-03 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'M2', '2025-03-04 08:00:00', '2025-03-04 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'M2', '2025-03-05 08:00:00', '2025-03-05 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'M2', '2025-03-06 08:00:00', '2025-03-06 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'M2', '2025-03-07 08:00:00', '2025-03-07 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'A1', '2025-03-02 08:00:00', '2025-03-02 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'A1', '2025-03-03 08:00:00', '2025-03-03 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'A1', '2025-03-04 08:00:00', '2025-03-04 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'A1', '2025-03-05 08:00:00', '2025-03-05 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'A1', '2025-03-06 08:00:00', '2025-03-06 23:00:00', 'Rest', 'Night'),
('DEMO', 'V1', 'P1', 'A1', '2025-03-07 08:00:00', '2025-03-07 23:00:00', 'Rest', 'Night');

-- Work calendars: the daily pattern DAY (08:00-17:00 work, 12:00-13:00 break) and the calendar
-- preset DEFAULT giving it to the whole plant (division and resource "*") on the working days.
INSERT INTO `spp_daily_worktime` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `PATTERN_NAME`, `START_TIME`, `END_TIME`, `PERIOD_TYPE`) VALUES
('DEMO', 'V1', 'P1', 'DAY', '0800', '1700', 'W'),
('DEMO', 'V1', 'P1', 'DAY', '1200', '1300', 'B');

INSERT INTO `sps_work_calendar` (`SOURCE_ID`, `PRESET_NAME`, `SEGMENT`, `PLANT_CODE`, `DIVISION_CODE`, `RESOURCE_CODE`, `WORK_DATE`, `DAILY_WORK_PATTERN`, `RESOURCE_QUANTITY`, `CAPA_FACTOR`) VALUES
('APS', 'DEFAULT', 'S1', 'P1', '*', '*', '2025-03-03 00:00:00', 'DAY', 1, 1),
('APS', 'DEFAULT', 'S1', 'P1', '*', '*', '2025-03-04 00:00:00', 'DAY', 1, 1),
('APS', 'DEFAULT', 'S1', 'P1', '*', '*', '2025-03-05 00:00:00', 'DAY', 1, 1),
('APS', 'DEFAULT', 'S1', 'P1', '*', '*', '2025-03-06 00:00:00', 'DAY', 1, 1),
('APS', 'DEFAULT', 'S1', 'P1', '*', '*', '2025-03-07 00:00:00', 'DAY', 1, 1),
('APS', 'DEFAULT', 'S1', 'P1', 'D1', 'M1', '2025-03-03 00:00:00', 'DAY', 1, 1);

INSERT INTO `sps_holiday` (`SEGMENT`, `HOLIDAY_YEAR`, `HOLIDAY_MONTH`, `HOLIDAY_DAY`, `HOLIDAY_NAME`) VALUES
('S1', '*', '1', '1', 'New Year'),
('S1', '2025', '3', '4', 'Plant inventory day');

INSERT INTO `spp_item` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `ITEM_ID`, `ITEM_CODE`, `ITEM_NAME`, `ITEM_GROUP`, `ITEM_TYPE`, `UOM`, `LEAD_TIME`, `LOT_SIZE`, `IS_CRITICAL`, `ROUTING_CODE`, `OPERATION_CODE`, `UNIT_PRICE`, `ITEM_ATTR01`) VALUES
('DEMO', 'V1', 'P1', 'FG-100', 'FG-100', 'Gear box', 'FG', 1, 'EA', 2, 10, 1, 'R-FG100', '010', 120, 'GEARBOX'),
('DEMO', 'V1', 'P1', 'SF-200', 'SF-200', 'Gear shaft', 'SF', 2, 'EA', 1, 50, 1, 'R-SF200', '010', 30, NULL),
('DEMO', 'V1', 'P1', 'SF-210', 'SF-210', 'Short gear shaft', 'SF', 2, 'EA', 1, 50, 1, 'R-SF200', '010', 20, NULL),
('DEMO', 'V1', 'P1', 'RM-300', 'RM-300', 'Steel bar', 'RM', 3, 'KG', 5, 100, 1, NULL, NULL, 2, NULL);

INSERT INTO `spp_product_version` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `ITEM_CODE`, `PRODUCT_VER`, `BOM_VER`, `ROUTING_VER`, `SOURCING_RATIO`) VALUES
('DEMO', 'V1', 'P1', 'FG-100', '1', '1', '1', 1),
('DEMO', 'V1', 'P1', 'SF-200', '1', '1', '1', 1);

INSERT INTO `spp_routing` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `ROUTING_CODE`, `OPERATION_CODE`, `NEXT_OPERATION_CODE`) VALUES
('DEMO', 'V1', 'P1', 'R-FG100', '010', '020'),
('DEMO', 'V1', 'P1', 'R-FG100', '020', NULL),
('DEMO', 'V1', 'P1', 'R-SF200', '010', NULL);

INSERT INTO `spp_operation` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `ROUTING_CODE`, `ROUTING_VER`, `OPERATION_CODE`, `OPERATION_NAME`, `OPERATION_TYPE`) VALUES
('DEMO', 'V1', 'P1', 'R-FG100', '1', '010', 'Machining', 'M'),
('DEMO', 'V1', 'P1', 'R-FG100', '1', '020', 'Assembly', 'A'),
('DEMO', 'V1', 'P1', 'R-SF200', '1', '010', 'Shaft turning', 'M');

-- Bills of resources: minutes per ITEM_QUANTITY units (TACT_TIME). Machining of FG-100 runs on
-- M1 (1 min/unit) or, slower, on M2 (1.5 min/unit). Shaft turning on M2 holds the jig J1 (a
-- sub-resource).
INSERT INTO `spp_bor` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `ROUTING_CODE`, `ROUTING_VER`, `OPERATION_CODE`, `RESOURCE_CODE`, `SUB_RESOURCE_CODE`, `ITEM_QUANTITY`, `PREPARE_TIME`, `TACT_TIME`, `FLOW_TIME`, `TEARDOWN_TIME`, `PRIORITY`, `IS_USED`, `OCCUPY_MODE`, `REQUIRE_CNT`, `BATCH_SIZE`, `EFFECTIVE_DATE`, `NO_AUTO_PLAN`, `BOR_FACTOR01`) VALUES
('DEMO', 'V1', 'P1', 'R-FG100', '1', '010', 'M1', NULL, 1, 0, 1.0, 0, 0, 1, 1, 'S', 1, 0, '2025-01-01 00:00:00', 0, 1),
('DEMO', 'V1', 'P1', 'R-FG100', '1', '010', 'M2', NULL, 1, 0, 1.5, 0, 0, 2, 1, 'S', 1, 0, '2025-01-01 00:00:00', 0, 1),
('DEMO', 'V1', 'P1', 'R-FG100', '1', '020', 'A1', NULL, 1, 0, 0.5, 0, 0, 1, 1, 'S', 1, 0, '2025-01-01 00:00:00', 0, 1),
('DEMO', 'V1', 'P1', 'R-SF200', '1', '010', 'M2', 'J1', 1, 0, 0.5, 0, 0, 1, 1, 'S', 1, 0, '2025-01-01 00:00:00', 0, NULL);

-- People: machining FG-100 on M1 takes two operators (skill OP of division Machining), of whom
-- the division has two.
INSERT INTO `spp_boh` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `ROUTING_CODE`, `ROUTING_VER`, `OPERATION_CODE`, `DIVISION_CODE`, `RESOURCE_CODE`, `SKILL_CODE`, `IS_ELASTIC_TIME`, `PREPARE_MAN_CNT`, `PROCESS_MAN_CNT`, `TEARDOWN_MAN_CNT`, `ITEM_QUANTITY`) VALUES
('DEMO', 'V1', 'P1', 'R-FG100', '1', '010', 'D1', 'M1', 'OP', 0, 0, 2, 0, 1);

INSERT INTO `spp_human_resource` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `DIVISION_CODE`, `SKILL_CODE`, `QUANTITY`, `FIXED_QUANTITY`, `SLACK_PERCENT`, `IN_SCOPE`, `EFFECTIVE_DATE`) VALUES
('DEMO', 'V1', 'P1', 'D1', 'OP', 2, NULL, 0, 1, '2025-01-01 00:00:00');

-- Plan guide: at most one operation of a gear box item (ITEM_ATTR01 GEARBOX) at a time, each
-- operation weighing the factor of its bill of resources (BOR_FACTOR01).
INSERT INTO `spp_plan_guide` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `GUIDE_CODE`, `OPERATION_CODE`, `ITEM_ATTR`, `ITEM_VALUE`, `START_TIME`, `END_TIME`, `GUIDE_FACTOR_ATTR`, `GUIDE_VALUE`, `GUIDE_TYPE`) VALUES
('DEMO', 'V1', 'G1', '*', 'item_attr01', 'GEARBOX', '2025-01-01 00:00:00', '2026-01-01 00:00:00', 'bor_factor01', 1, 'MAX');

INSERT INTO `spp_bom` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `OPERATION_CODE`, `BOM_VER`, `BOM_TYPE`, `ITEM_ID`, `COMP_ITEM_ID`, `ITEM_QUANTITY`, `COMP_QUANTITY`) VALUES
('DEMO', 'V1', 'P1', '010', '1', 'M', 'FG-100', 'SF-200', 1, 2),
('DEMO', 'V1', 'P1', '010', '1', 'M', 'SF-200', 'RM-300', 1, 0.8);

-- Turning a gear shaft also gives a short one (co-product, one for one).
INSERT INTO `spp_bom_coproduct` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `ITEM_ID`, `ITEM_QUANTITY`, `CO_ITEM_ID`, `CO_ITEM_QUANTITY`) VALUES
('DEMO', 'V1', 'P1', 'SF-200', 1, 'SF-210', 1);

INSERT INTO `spp_demand` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `DEMAND_CODE`, `DEMAND_TYPE`, `DEMAND_STATUS`, `PLANT_CODE`, `ITEM_CODE`, `PRODUCT_VER`, `RELEASE_DATE`, `DUE_DATE`, `DELIVERY_DATE`, `ORIGIN_QUANTITY`, `QUANTITY`, `CUSTOMER_CODE`, `SO_CODE`, `SO_NUM`, `ORDER_SEQ`, `IN_SCOPE`, `DESCRIPTION`) VALUES
('DEMO', 'V1', 'DM-001', 1, 'C', 'P1', 'FG-100', '1', '2025-02-24 00:00:00', '2025-03-07 08:00:00', '2025-03-08 00:00:00', 160, 160, 'CUST-A', 'SO-9001', '10', 1, 1, 'Gear boxes for customer A'),
('DEMO', 'V1', 'DM-002', 1, 'C', 'P1', 'SF-200', '1', '2025-02-24 00:00:00', '2025-03-05 08:00:00', '2025-03-06 00:00:00', 200, 200, 'CUST-B', 'SO-9002', '10', 2, 1, 'Spare shafts for customer B');

INSERT INTO `spp_mfg_order` (`MO_CODE`, `SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `ITEM_ID`, `ITEM_CODE`, `PRODUCT_VER`, `DEMAND_CODE`, `DEMAND_TYPE`, `OPERATION_STATUS`, `RELEASE_DATE`, `DUE_DATE`, `ORIGIN_QUANTITY`, `QUANTITY`, `MAKE_QUANTITY`, `PRIORITY`, `FIXED`, `IN_SCOPE`, `DESCRIPTION`, `ORDER_SEQ`) VALUES
('MO-001', 'DEMO', 'V1', 'P1', 'FG-100', 'FG-100', '1', 'DM-001', 1, 1, '2025-02-28 00:00:00', '2025-03-07 08:00:00', 100, 100, 0, 1, 0, 1, 'First lot of DM-001', 1),
('MO-002', 'DEMO', 'V1', 'P1', 'FG-100', 'FG-100', '1', 'DM-001', 1, 1, '2025-02-28 00:00:00', '2025-03-07 08:00:00', 60, 60, 0, 2, 0, 1, 'Second lot of DM-001', 2),
('MO-003', 'DEMO', 'V1', 'P1', 'SF-200', 'SF-200', '1', 'DM-002', 1, 1, '2025-02-28 00:00:00', '2025-03-05 08:00:00', 200, 200, 0, 1, 0, 1, 'Shafts of DM-002', 3);

INSERT INTO `spp_operation_task` (`ID`, `SCENARIO_NAME`, `SCENARIO_VERSION`, `MO_CODE`, `SEQ_NO`, `ITEM_ID`, `PLANT_CODE`, `ITEM_CODE`, `ITEM_NAME`, `ROUTING_CODE`, `OPERATION_CODE`, `OPERATION_NAME`, `OPERATION_TYPE`, `BOM_VER`, `ROUTING_VER`, `QUANTITY`, `BREAKABLE`, `LAST_OP`, `SPT_MODEL`, `SCH_MODE`, `CAMPAIGN_ID`, `STARTABLE_TIME`, `PREPARE_TIME`, `TEARDOWN_TIME`) VALUES
(1, 'DEMO', 'V1', 'MO-001', '1', 'FG-100', 'P1', 'FG-100', 'Gear box', 'R-FG100', '010', 'Machining', 'M', '1', '1', 100, 1, 0, 'SPT', 'V', NULL, 0, 0, 0),
(2, 'DEMO', 'V1', 'MO-001', '1', 'FG-100', 'P1', 'FG-100', 'Gear box', 'R-FG100', '020', 'Assembly', 'A', '1', '1', 100, 1, 1, 'SPT', 'V', NULL, 0, 0, 0),
(3, 'DEMO', 'V1', 'MO-002', '1', 'FG-100', 'P1', 'FG-100', 'Gear box', 'R-FG100', '010', 'Machining', 'M', '1', '1', 60, 1, 0, 'SPT', 'V', NULL, 0, 0, 0),
(4, 'DEMO', 'V1', 'MO-002', '1', 'FG-100', 'P1', 'FG-100', 'Gear box', 'R-FG100', '020', 'Assembly', 'A', '1', '1', 60, 1, 1, 'SPT', 'V', NULL, 0, 0, 0),
(5, 'DEMO', 'V1', 'MO-003', '1', 'SF-200', 'P1', 'SF-200', 'Gear shaft', 'R-SF200', '010', 'Shaft turning', 'M', '1', '1', 200, 1, 1, 'SPT', 'V', NULL, 0, 0, 0);

-- The plan (local time): M1 machines MO-001 08:00-09:40 and MO-002 09:40-10:40, A1 assembles
-- MO-001 09:40-10:30 and MO-002 10:40-11:10, M2 turns MO-003 08:00-09:40, all on 2025-03-03.
INSERT INTO `spp_operation_schedule` (`ID`, `SCENARIO_NAME`, `SCENARIO_VERSION`, `MO_CODE`, `SEQ_NO`, `ITEM_ID`, `PLANT_CODE`, `ITEM_CODE`, `OPERATION_CODE`, `RESOURCE_CODE`, `DIVISION_CODE`, `SKILL_CODE`, `MAN_CNT`, `PREPARE_START_TIME`, `PREPARE_END_TIME`, `START_TIME`, `END_TIME`, `TEARDOWN_START_TIME`, `TEARDOWN_END_TIME`, `SETUP_TIME`, `PREPARE_TIME`, `PROCESS_TIME`, `TEARDOWN_TIME`, `YIELD`, `QUANTITY`, `MAKE_QUANTITY`, `RESOURCE_CNT`, `OPERATION_DUE_DATE`, `FIXED`, `FIX_MODE`, `OPERATION_STATUS`, `IS_PARALLEL`, `DESCRIPTION`) VALUES
(101, 'DEMO', 'V1', 'MO-001', '1', 'FG-100', 'P1', 'FG-100', '010', 'M1', 'D1', '', 0, '2025-03-02 23:00:00', '2025-03-02 23:00:00', '2025-03-02 23:00:00', '2025-03-03 00:40:00', '2025-03-03 00:40:00', '2025-03-03 00:40:00', 0, 0, 100, 0, 1, 100, 0, 1, '2025-03-06 08:00:00', 0, '', 1, 0, NULL),
(102, 'DEMO', 'V1', 'MO-001', '1', 'FG-100', 'P1', 'FG-100', '020', 'A1', 'D2', '', 0, '2025-03-03 00:40:00', '2025-03-03 00:40:00', '2025-03-03 00:40:00', '2025-03-03 01:30:00', '2025-03-03 01:30:00', '2025-03-03 01:30:00', 0, 0, 50, 0, 1, 100, 0, 1, '2025-03-07 08:00:00', 0, '', 1, 0, NULL),
(103, 'DEMO', 'V1', 'MO-002', '1', 'FG-100', 'P1', 'FG-100', '010', 'M1', 'D1', '', 0, '2025-03-03 00:40:00', '2025-03-03 00:40:00', '2025-03-03 00:40:00', '2025-03-03 01:40:00', '2025-03-03 01:40:00', '2025-03-03 01:40:00', 0, 0, 60, 0, 1, 60, 0, 1, '2025-03-06 08:00:00', 0, '', 1, 0, NULL),
(104, 'DEMO', 'V1', 'MO-002', '1', 'FG-100', 'P1', 'FG-100', '020', 'A1', 'D2', '', 0, '2025-03-03 01:40:00', '2025-03-03 01:40:00', '2025-03-03 01:40:00', '2025-03-03 02:10:00', '2025-03-03 02:10:00', '2025-03-03 02:10:00', 0, 0, 30, 0, 1, 60, 0, 1, '2025-03-07 08:00:00', 0, '', 1, 0, NULL),
(105, 'DEMO', 'V1', 'MO-003', '1', 'SF-200', 'P1', 'SF-200', '010', 'M2', 'D1', '', 0, '2025-03-02 23:00:00', '2025-03-02 23:00:00', '2025-03-02 23:00:00', '2025-03-03 00:40:00', '2025-03-03 00:40:00', '2025-03-03 00:40:00', 0, 0, 100, 0, 1, 200, 0, 1, '2025-03-05 08:00:00', 0, '', 1, 0, NULL);

-- Precedence: the assembly of an order starts when its machining ends (EBS, no move time).
INSERT INTO `spp_task_relation` (`SCENARIO_NAME`, `SCENARIO_VERSION`, `PLANT_CODE`, `MO_CODE`, `OPERATION_CODE`, `NEXT_MO_CODE`, `NEXT_OPERATION_CODE`, `RELATION_TYPE`, `MOVE_TIME`, `MAX_WAIT_TIME`) VALUES
('DEMO', 'V1', 'P1', 'MO-001', '010', 'MO-001', '020', 'EBS', 0, 0),
('DEMO', 'V1', 'P1', 'MO-002', '010', 'MO-002', '020', 'EBS', 0, 0);
