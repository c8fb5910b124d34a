SELECT csu.pos_id, csu.subunit_id, csu.subunit_id_type, csu.created, csu.updated, csu.deleted
FROM carma.t_car_subunit csu
WHERE csu.car_id = ':carrierId' AND csu.deleted IS NULL
ORDER BY csu.pos_id
